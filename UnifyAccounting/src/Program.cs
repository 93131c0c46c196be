/*
 * Entry point whose Main accepts arguments but does nothing and returns at once.
 */
namespace UnifyAccounting
{
    class Program
    {
        static void Main(string[] args)
        {
        }
    }
}
