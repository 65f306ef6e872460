/*
 * Flat data holder for one service line, tying SeqAtendimento, SeqSolicitacao and SeqServico to
 * its description, quantity, groups, labour values and ids; no validation attributes or column
 * mappings apply.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania;
    
// BASE -----------------------------------------------

public class ScaServicoModel
{
        public long SeqAtendimento { get; set; }
        public int SeqSolicitacao { get; set; }
        public int SeqServico { get; set; }
        public string Descricao { get; set; }
        public double Quantidade { get; set; }
        public string MainGroup { get; set; }
        public string SubGroup { get; set; }
        public string MaoDeObra { get; set; }
        public int NroLancamento { get; set; }
        public string LabourId { get; set; }
        public string JobId { get; set; }
}
