/*
 * Vehicle registration details keyed by chassis: current mileage with its update date, plus the
 * CRV security code, number and type, with the two text codes capped at 20 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Dynamic;

namespace MelveLin.DTO.Models.Veiculo
{
    public class InfoRenaveVeiculoModel
    {
        public string Chassi { get; set; }
        public int? KmAtual { get; set; }
        public DateTime? DtaAtualizacaoKm { get; set; }

        [MaxLength(20)]
        public string CodSegCrv { get; set; }
        public long? NroCrv { get; set; }

        [MaxLength(20)]
        public string TipoCrv { get; set; }
    }
}
