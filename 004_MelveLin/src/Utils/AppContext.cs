using Microsoft.AspNetCore.Http;

namespace MelveLin
{
    /// <summary>
    /// Holds the application's IHttpContextAccessor (set once by Startup.Configure), so code
    /// outside the controllers can reach the current request.
    /// </summary>
    public static class AppContext
    {
        private static IHttpContextAccessor _httpContextAccessor;

        public static void Configure(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        public static IHttpContextAccessor HttpContextAccessor => _httpContextAccessor;

        public static HttpContext Current => _httpContextAccessor?.HttpContext;
    }
}
