/*
 * Carries one checklist record whose strings and numbers have DataAnnotations limits. The
 * attributes do nothing when a property is set. They take effect only when a validator or model
 * binder checks the object; then each MaxLength counts characters and each Range bounds the number
 * inclusively.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaRelBiCheckListResult
    {
        /// <summary>
        /// A null DealerId passes MaxLength; only a string longer than 20 characters fails.
        /// </summary>
        [MaxLength(20)]
        public string DealerId { get; set; }
        [MaxLength(10)]
        public string DateBase { get; set; }
        /// <summary>
        /// Os passes from 0 through 9999999. For example, 9999999 is accepted, while 10000000 and
        /// any negative value fail with the seven-digit message.
        /// </summary>
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Os { get; set; }
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int OsAgendamento { get; set; }
        public long Orcamento { get; set; }
        [MaxLength(70)]
        public string Cliente { get; set; }
        [MaxLength(30)]
        public string ResponsavelAbertura { get; set; }
        /// <summary>
        /// ResponsavelAprovacao has no length limit, unlike ResponsavelAbertura and
        /// ResponsavelChecklist, which stop at 30 characters.
        /// </summary>
        public string ResponsavelAprovacao { get; set; }
        [MaxLength(20)]
        public string Produto { get; set; }
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Linha { get; set; }
        [MaxLength(6)]
        public string Agrupamento { get; set; }
        [MaxLength(180)]
        public string Descricao { get; set; }
        /// <summary>
        /// Quantidade and Faturamento carry no attributes, so any value, negatives included, passes
        /// validation.
        /// </summary>
        public double Quantidade { get; set; }
        public decimal Faturamento { get; set; }
        [MaxLength(30)]
        public string Mecanico { get; set; }
        [MaxLength(10)]
        public string Origem { get; set; }
        [MaxLength(3)]
        public string TipoOs { get; set; }
        [MaxLength(12)]
        public string Situacao { get; set; }
        [MaxLength(18)]
        public string StatusOs { get; set; }
        [MaxLength(19)]
        public string DataAberturaOs { get; set; }
        [MaxLength(19)]
        public string DataFechamentoOs { get; set; }
        public int AplicacaoChecklist { get; set; }
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int ExecucaoChecklistEletronico { get; set; }
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int ExecucaoCleOrc { get; set; }
        [MaxLength(30)]
        public string ResponsavelChecklist { get; set; }
        [MaxLength(30)]
        public string MecanicoChecklist { get; set; }
        [MaxLength(17)]
        public string IdentificacaoVeiculo { get; set; }
        [MaxLength(4)]
        public string Marca { get; set; }
        [MaxLength(11)]
        public string TipoDoCliente { get; set; }
    }
}
