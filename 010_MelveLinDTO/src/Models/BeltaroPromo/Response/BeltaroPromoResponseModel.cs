/*
 * Holds a status code and description, plus a detail block with per-outcome counters (updated,
 * ignored, inserted, removed, errors, processed).
 */
namespace MelveLin.DTO.Models.BeltaroPromo.Response
{
    public class BeltaroPromoResponseModel
    {
        public int Status { get; set; }
        public string Description { get; set; }
        public BeltaroPromoDetailResponseModel Detail { get; set; }
    }

    public class BeltaroPromoDetailResponseModel
    {
        public string Result { get; set; }
        public string Detail { get; set; }
        public int Updated { get; set; }
        public int Ignored { get; set; }
        public int Inserted { get; set; }
        public int Removed { get; set; }
        public int Errors { get; set; }
        public int Processed { get; set; }
        /// <summary>
        /// ErrorDetails is an untyped object array, so readers must inspect each element's runtime
        /// type.
        /// </summary>
        public object[] ErrorDetails { get; set; }
    }
}
