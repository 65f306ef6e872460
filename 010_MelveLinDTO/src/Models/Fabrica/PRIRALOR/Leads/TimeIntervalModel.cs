/*
 * Holds a start and an end time as strings, with no format enforced.
 */
namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Leads
{
    public class TimeIntervalModel
    {
        public string StartTime { get; set; }
        public string EndTime { get; set; }
    }
}
