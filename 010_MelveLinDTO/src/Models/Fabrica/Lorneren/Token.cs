/*
 * Holds an access token and its type. The snake_case property names match the JSON fields
 * directly, so no attributes are needed.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class Token
    {
        public string access_token { get; set; }

        public string token_type { get; set; }
    }
}
