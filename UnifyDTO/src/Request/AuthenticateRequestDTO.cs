/*
 * Holds a username and password pair; both start as empty strings, so reading them before
 * assignment gives "" rather than null.
 */
namespace UnifyDTO.Request
{
    public class AuthenticateRequestDTO
    {
        public AuthenticateRequestDTO()
        {
            Username = "";
            Password = "";
        }

        public string Username { get; set; }
        public string Password { get; set; }

    }
}
