using Microsoft.AspNetCore.Http;

namespace MelveLin.Utils
{
    /// <summary>
    /// Gives ContextRequest the accessor that Startup stored in MelveLin.AppContext.
    /// </summary>
    public class FacadeRequest : IFacadeRequest
    {
        public IHttpContextAccessor ObterRequest()
        {
            return MelveLin.AppContext.HttpContextAccessor;
        }
    }
}
