/*
 * Wraps a single integer printer code named Impressora.
 */
namespace MelveLin.DTO.Requests.VEP
{
    public class Impressoras
    {
        public int Impressora { get; set; }
    }
}
