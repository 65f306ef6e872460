/*
 * Maps the JSON envelope of the recall update call. RESPONSE.HEADER carries the protocol, counts,
 * paging, a message and the LIST_RECALL.RECALL items. RecallUpdateModel also holds lowercase error
 * fields, so a single type can receive both a success body and an error body.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Parcerias.DrabetixServiceTablet
{
    public class RecallUpdateMessageModel
    {
        public string TP_RETURN { get; set; }
        public string CD_MESSAGE { get; set; }
        public string DS_MESSAGE { get; set; }
    }

    public class RecallUpdateRecallModel
    {
        public string CD_MODEL { get; set; }
        public string NR_YEAR_FABRICATION { get; set; }
        public string NR_YEAR_MODEL { get; set; }
        public string CD_CHASSI { get; set; }
        public string CD_PFP_RECALL { get; set; }
        public string TX_BULLETIN_TECHNICAL { get; set; }
        public string CD_PLATE_LICENSE { get; set; }
        public string NM_VERSION { get; set; }
        public string DS_PFP_RECALL { get; set; }
        public string DS_MANUFACTURER { get; set; }
    }

    public class RecallUpdateListaModel
    {
        public List<RecallUpdateRecallModel> RECALL { get; set; }
    }

    public class RecallUpdateHeaderModel
    {
        public string ID_PROTOCOL { get; set; }
        /// <summary>
        /// Counts arrive as strings and need parsing before any arithmetic, unlike the int QTY_TTL
        /// of DealerResponseHeaderModel.
        /// </summary>
        public string QTY_TTL { get; set; }
        public string QTY_OK { get; set; }
        public string QTY_ERRORS { get; set; }
        /// <summary>
        /// Typed object, so any JSON value is accepted here without a fixed shape.
        /// </summary>
        public object PAG { get; set; }
        public RecallUpdateMessageModel MESSAGE { get; set; }
        public RecallUpdateListaModel LIST_RECALL { get; set; }
    }

    public class RecallUpdateResponseModel
    {
        public RecallUpdateHeaderModel HEADER { get; set; }
    }

    public class RecallUpdateModel
    {
        public RecallUpdateResponseModel RESPONSE { get; set; }
        public ErrorModel error { get; set; }
        /// <summary>
        /// Nullable, so a body without code leaves null, which can be told apart from a code of 0;
        /// ErrorModel.code is a plain int instead.
        /// </summary>
        public int? code { get; set; }
        public string reason { get; set; }
        public string description { get; set; }
    }

    public class ErrorModel
    {
        public int code { get; set; }
        public string message { get; set; }
    }
}
