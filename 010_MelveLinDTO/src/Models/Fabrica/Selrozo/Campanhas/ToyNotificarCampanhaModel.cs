/*
 * Plain input with no validation. It identifies a record by Empresa, Revenda, Contato and
 * NumeroFicha and carries StatusLead, CodigoMotivo, CodigoUsuario and Observacao.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo.Campanhas
{
    public class ToyNotificarCampanhaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public long NumeroFicha { get; set; }
        public string StatusLead { get; set; }
        public int CodigoMotivo { get; set; }
        public int CodigoUsuario { get; set; }
        public string Observacao { get; set; }
    }
}
