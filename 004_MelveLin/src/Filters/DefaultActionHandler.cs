using MelveLin.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;

namespace MelveLin.Filters
{
    /// <summary>
    /// Keeps each bound action argument in HttpContext.Items under the "BeltaroRequest-" prefix,
    /// so MelveLinControllerBase.ObterRequest can describe the request when an error is logged.
    /// </summary>
    public class DefaultActionHandler : IActionFilter
    {
        public void OnActionExecuting(ActionExecutingContext context)
        {
            foreach (var argumento in context.ActionArguments)
            {
                context.HttpContext.Items[MelveLinControllerBase.KEY_PARAMETROS + argumento.Key] = argumento.Value;
            }
        }

        public void OnActionExecuted(ActionExecutedContext context)
        {
        }
    }
}
