/*
 * Keys a booking to remove by company, dealership, proposal, responsible person and planned date
 * and time.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ExcluirAgendaEntregaModel
    {
        public int Empresa;
        public int Revenda;
        public string? ResponsavelEntrega;
        public DateTime DataHoraPrevista;
        public int Proposta;
        
       
    }
}
