/*
 * Plain holder linking Empresa, Revenda, a long Contato and NroSolicitacao to a JobId, with no
 * validation.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania;
    
// BASE -----------------------------------------------

public class ScaSolicitacaoModel
{
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int NroSolicitacao { get; set; }
        public string JobId { get; set; }
}
