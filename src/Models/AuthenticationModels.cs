/*
 * Data contracts for the sign-in exchange. The request carries the credentials; the response
 * returns the authorization token, a password-change flag, and an error code with its message.
 */
using System.Runtime.Serialization;

namespace gartetia.VirtualPrinter.App.Models
{
    [DataContract]
    public class AuthenticationRequest
    {
        [DataMember]
        public string Username { get; set; }

        [DataMember]
        public string Password { get; set; }
    }


    [DataContract]
    public class AuthenticationResponse
    {
        [DataMember]
        public string AuthorizationToken { get; set; }

        [DataMember]
        public bool NeedToChangePassword { get; set; }

        [DataMember]
        public int Error { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }
    }
}
