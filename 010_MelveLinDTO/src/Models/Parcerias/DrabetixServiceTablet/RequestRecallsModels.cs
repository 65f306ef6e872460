/*
 * Builds the REQUEST.FILTER body for the recall call. Nested initializers make a new
 * RecallUpdateRequestBodyModel ready to fill; dates and page travel as strings, and the country is
 * preset to "Brasil".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MelveLin.DTO.Models.Parcerias.DrabetixServiceTablet
{
    public class ServiceFilterModel
    {
        public string CD_PLATE_LICENSE { get; set; }
        public string DT_START { get; set; }
        public string PAG { get; set; }
        public string NM_COUNTRY { get; set; } = "Brasil";
        public string CD_CHASSI { get; set; }
        public string DT_END { get; set; }
    }

    public class ServiceRequestModel
    {
        public ServiceFilterModel FILTER { get; set; } = new ServiceFilterModel();
    }

    public class RecallUpdateRequestBodyModel
    {
        public ServiceRequestModel REQUEST { get; set; } = new ServiceRequestModel();
    }
}
