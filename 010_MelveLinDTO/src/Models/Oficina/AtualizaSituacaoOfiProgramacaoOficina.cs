/*
 * Status-update payloads: a base with the shared key and a char Situacao, and two subclasses that
 * add either Contato and MaoDeObra or NroLancamento as extra key fields.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class AtualizaSituacaoProgramacaoOficinaBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Mecanico and NroOs may stay null; the other key fields default to 0.
        /// </summary>
        public int? Mecanico { get; set; }
        public int? NroOs { get; set; }
        public int NroSolicitacao { get; set; }

        public char Situacao { get; set; }
    }

    public class AtualizaSituacaoProgramacaoOficinaContatoModel : AtualizaSituacaoProgramacaoOficinaBaseModel
    {
        public long Contato { get; set; }
        public string MaoDeObra { get; set; }
    }

    public class AtualizaSituacaoProgramacaoOficinaLancamentoModel : AtualizaSituacaoProgramacaoOficinaBaseModel
    {
        public int NroLancamento { get; set; }
    }
}
