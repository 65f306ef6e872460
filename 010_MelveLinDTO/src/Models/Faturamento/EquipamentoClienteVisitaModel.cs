/*
 * Adds Interesse, Modelo and QtdPretendida to the Range-bounded Cliente, Investimento and
 * Equipamento inherited from the base, with no validation attributes of its own.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento
{
    public class EquipamentoClienteVisitaModel : FatClienteInvestimentoEquipBaseModel
    {
        public Int64? Interesse { get; set; }
        public string Modelo { get; set; }
        public int? QtdPretendida { get; set; }
    }
}
