/*
 * Parameters for loading a check-in: company, dealer, a long CodigoCheckin, and CodigoAgenda and
 * Bandeira strings.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class ParametrosCarregarCheckinModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long CodigoCheckin { get; set; }
        public string CodigoAgenda { get; set; }
        public string Bandeira { get; set; }
    }
}
