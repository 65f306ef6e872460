/*
 * Tax-related snapshot of a proposal: its number, two status texts, an optional NumeroNotaNfSaida
 * and three optional rates, all nullable so absent data stays null rather than zero.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado.AprovacaoGerencialProposta
{
    public class PropostaTributacaoModel
    {
        public int Proposta { get; set; }

        public string Situacao { get; set; }
        
        public string AprGerencial { get; set; }
        
        public long? NumeroNotaNfSaida { get; set; }
        
        public double? AliquotaNacional { get; set; }
        
        public double? AliquotaEstadual { get; set; }
        
        public double? AliquotaMunicipal { get; set; }
    }
}
