using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.PRIRALOR.Modulo
{
    /// <summary>
    /// Looks up a service URL in PRIRALOR_API_URL by its code; callers get an empty string when the
    /// row or its URL is missing.
    /// </summary>
    public class ApiUrlModulo: BaseModulo
    {
        public readonly string _tabela = "PRIRALOR_API_URL";

        public string GetUrl(string UrlCode)
        {
            // A null code never reaches the database and yields the literal text "Missing Url
            // Code" instead of a URL.
            if(UrlCode != null)
            {
                var query = $@"
                    SELECT
                        COD_URL AS CodUrl,
                        MODULE_URL AS ModuleUrl,
                        REQUEST_METHOD AS RequestMethod,
                        URL AS Url,
                        URL_DESCRIPTION AS UrlDescription,
                        INPUT_PARAMETER AS InputParameter,
                        RESPONSE_MODEL AS ResponseModel
                    FROM {_tabela} WHERE COD_URL = :urlCode";

                var result  = DbContext.QueryFirst<DTO.Models.Fabrica.PRIRALOR.Urls.ApiUrlModel>(
                    query,
                    new {urlCode = UrlCode}
                );

                if(result != null && result.Url != null){
                    return result.Url;
                }
                else{
                    return "";
                }
            }
            return "Missing Url Code";
        }
    }
}
