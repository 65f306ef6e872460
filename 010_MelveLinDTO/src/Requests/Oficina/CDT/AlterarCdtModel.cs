/*
 * Two request shapes for changing a CDT entry. FiltroAlterarCdtModel adds lookup fields to the
 * Empresa and Revenda pair from BaseManutencaoCdtModel and is extended by ExcluirCdtModel.
 * AlterarCdtModel carries the full edited entry and inherits Usuario, Empresa and Revenda through
 * FiltroInicializaModel.
 */
using System;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class FiltroAlterarCdtModel : BaseManutencaoCdtModel
    {
        public char? SituacaoLancamento { get; set; }

        public long Contato { get; set; }

        public int NroSolicitacao { get; set; }
    }

    public class AlterarCdtModel : FiltroInicializaModel
    {
        [System.ComponentModel.DataAnnotations.Required]
        public DateTime DataInicial { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public DateTime DataFinal { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public int Mecanico { get; set; }

        public int NroOs { get; set; }

        public int NroLancamento { get; set; }

        public char TipoHora { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public string TipoServico { get; set; }

        /// <summary>
        /// Servico is nullable, so an omitted Servico stays null, whereas an omitted Tpr or
        /// HoraReal arrives as 0.
        /// </summary>
        public long? Servico { get; set; }

        public decimal Tpr { get; set; }

        public decimal HoraReal { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public int SecaoOficina { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public int SecaoExecutado { get; set; }

        public char Situacao { get; set; }

        public int Sequencia { get; set; }
    }
}
