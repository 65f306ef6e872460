/*
 * A reason record for a company and dealer: code, description, TipoMotivo, and integer
 * CodigoMyLorneren and MotivoIncomingOrder codes.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerMotivoModel
    {
        public int Motivo { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string DesMotivo { get; set; }
        public string TipoMotivo { get; set; }
        public int CodigoMyLorneren { get; set; }
        public int MotivoIncomingOrder { get; set; }
    }
}
