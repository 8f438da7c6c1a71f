// Stand-in for the client security framework (NGX.Framework.Client.Security). Sign-in is not
// rebuilt: the calling program fills this holder with the signed-in user.
namespace NGX.Framework.Client.Security
{
    public class SecurityContext
    {
        public SecurityToken SecurityToken { get; set; }
    }

    public class SecurityToken
    {
        public string UserLogin { get; set; }
    }
}
