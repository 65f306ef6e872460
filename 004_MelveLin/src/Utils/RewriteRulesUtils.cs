/*
 * Normalises incoming request paths during URL rewriting: repeated slashes are collapsed and
 * encoded slashes (%2F, in any case) are decoded. The request path is replaced only when one of
 * these occurs.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Rewrite;
using System;

namespace MelveLin.Utils
{
    public class RewriteRulesUtils : IRule
    {
        public void ApplyRule(RewriteContext context)
        {
            string path;

            if (context.HttpContext.Request.Path.HasValue)
            {
                path = context.HttpContext.Request.Path;

                if (!ContemBarrasExtras(path) && !ContemBarrasCodificadas(path))
                    return;

                // Collapsing runs before decoding, so "/a/%2Fb" ends as "/a//b".
                path = AjustaBarrasExtras(path);
                path = AjustaBarrasCodificadas(path);

                context.HttpContext.Request.Path = path;
            }
        }

        private static Boolean ContemBarrasExtras(string valor)
        {
            return valor.Contains("//");
        }

        private static Boolean ContemBarrasCodificadas(string valor)
        {
            return valor.Contains("%2F", StringComparison.OrdinalIgnoreCase);
        }

        private static string AjustaBarrasExtras(string path)
        {
            // Replace skips overlapping matches, so one pass turns "///" into "//"; the loop
            // repeats until no pair remains, ending at "/".
            while (ContemBarrasExtras(path))
            {
                path = path.Replace("//", "/");
            }

            return path;
        }

        private static string AjustaBarrasCodificadas(string path)
        {
            if (ContemBarrasCodificadas(path))
                path = path.Replace("%2F", "/", StringComparison.OrdinalIgnoreCase);

            return path;
        }
    }
}
