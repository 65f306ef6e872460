/*
 * Contract that hands out the ASP.NET Core accessor for the current HTTP context.
 */
using Microsoft.AspNetCore.Http;

namespace MelveLin.Utils
{
    public interface IFacadeRequest
    {
        IHttpContextAccessor ObterRequest();
    }
}
