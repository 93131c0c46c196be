namespace UnifyExtension
{
    public delegate void DeleagteHandleGetRequest();
}
