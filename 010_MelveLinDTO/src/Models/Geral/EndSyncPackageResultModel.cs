/*
 * Returns the last sync date; non-nullable, so unset reads as DateTime.MinValue.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class EndSyncPackageResultModel
    {
        public DateTime DateLastSync { get; set; }
    }
}
