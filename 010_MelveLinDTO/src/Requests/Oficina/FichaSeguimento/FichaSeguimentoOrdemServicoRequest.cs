/*
 * Carries a service order's NroOs with company, dealership, user, contact, a Situacao code and
 * mileage; NroOs and Kilometragem are longs here.
 */
using MelveLin.DTO.Models.Geral.Compartilhado;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento
{
    public class FichaSeguimentoOrdemServicoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public long Contato { get; set; }
        public long NroOs { get; set; }
        public int Situacao { get; set; }
        public long Kilometragem { get; set; }
    }
}
