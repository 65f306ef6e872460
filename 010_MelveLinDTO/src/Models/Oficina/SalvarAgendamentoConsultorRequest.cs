/*
 * Top-level save request for a consultant scheduling: key codes, client and seller data, plus
 * nested contact and attendance sections.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class SalvarAgendamentoConsultorRequest
    {
        /// <summary>
        /// Creating both sections up front means a freshly built request never has a null
        /// DadosContato or DadosAtendimento. The public setters still accept null, though.
        /// </summary>
        public SalvarAgendamentoConsultorRequest()
        {
            DadosContato = new SalvarAgendamentoConsultorContato();
            DadosAtendimento = new SalvarAgendamentoConsultorAtendimento();
        }

        [Required(ErrorMessage = "Código da Empresa não informado!")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "Código da Revenda não informado!")]
        public int Revenda { get; set; }

        [Required(ErrorMessage = "Código do Contato não informado!")]
        public long Contato { get; set; }

        [Required(ErrorMessage = "Código do Cliente não informado!")]
        public int Cliente { get; set; }

        [Required(ErrorMessage = "Código do Vendedor não informado!")]
        public int Vendedor { get; set; }

        [Required(ErrorMessage = "Código do Departamento não informado!")]
        public int Departamento { get; set; }

        public string EmailCliente { get; set; }

        /// <summary>
        /// The seller's own Empresa and Revenda, kept apart from the request's pair. Both default
        /// to 0.
        /// </summary>
        public int EmpresaVendedor { get; set; }

        public int RevendaVendedor { get; set; }

        public SalvarAgendamentoConsultorContato DadosContato { get; set; }

        public SalvarAgendamentoConsultorAtendimento DadosAtendimento { get; set; }
    }
}
