/*
 * Filter for a vehicle contact-control query. It holds range-checked Empresa and Revenda codes and
 * optional text filters such as region, city and profession. Boolean checkboxes cover contact
 * situation and closing possibility, and optional date ranges cover contacts and expected
 * purchase.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class AgendaVendedorControleContatosVeiculoModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 dígitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 dígitos")]
        public int Revenda { get; set; }

        public string EmpresaRevenda { get; set; }

        public string Vendedor { get; set; }

        public bool SelecionarEmpresaRevendaPadrao { get; set; }

        public string Regiao { get; set; }

        public string Cidade { get; set; }

        public string RegiaoVendas { get; set; }

        public string Profissao { get; set; }

        public string RamoAtividade { get; set; }

        public string Departamento { get; set; }

        public int? Cliente { get; set; }

        /// <summary>
        /// The three Situacao flags are independent booleans, so any combination can be sent,
        /// including none, and each defaults to false.
        /// </summary>
        public bool SituacaoVendaEfetuada { get; set; }

        public bool SituacaoVendaPerdida { get; set; }

        public bool SituacaoAndamento { get; set; }

        /// <summary>
        /// Each possibility level from Frio to SuperQuente has its own flag, and all are false
        /// unless set.
        /// </summary>
        public bool PossibilidadeFrio { get; set; }

        public bool PossibilidadeMorno { get; set; }

        public bool PossibilidadeQuente { get; set; }

        public bool PossibilidadeSuperQuente { get; set; }

        /// <summary>
        /// Both bounds of each period are nullable, and nothing here requires the start to come
        /// before the end.
        /// </summary>
        public DateTime? PeriodoContatosInicial { get; set; }

        public DateTime? PeriodoContatosFinal { get; set; }

        public DateTime? PeriodoPrevistoCompraInicial { get; set; }

        public DateTime? PeriodoPrevistoCompraFinal { get; set; }

        public string Marca { get; set; }

        public string ModeloInteresse { get; set; }

        public string MotivoVendaPerdida { get; set; }

        public string DescricaoModelo { get; set; }

        public bool SomenteContatosInteresseRegistrado { get; set; }

        public bool NaoSelecionarContatosPropostaVeinculada { get; set; }
    }
}
