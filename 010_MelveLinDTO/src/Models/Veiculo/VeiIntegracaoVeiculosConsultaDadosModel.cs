/*
 * Flat vehicle record with identifiers, descriptions, four photo ids, warranty and usage figures,
 * and the date of the last web integration, with no validation. Empresa is a string here, while
 * the other models in this namespace hold it as an int.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiIntegracaoVeiculosConsultaDadosModel
    {
        public string Veiculo { get; set; }
        public string Empresa { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public string DesModelo { get; set; }
        public string DesCor { get; set; }
        public char? WebIgnoraPortalMontadora { get; set; }
        public double WebValComTaxas { get; set; }
        public int QtdMesesGarantia { get; set; }
        public string IdFotoFrente { get; set; }
        public string IdFotoTraseira { get; set; }
        public string IdFotoLateral { get; set; }
        public string IdFotoInterna { get; set; }
        public DateTime? DtaUltimaIntegracaoWeb { get; set; }
        public string Reservado { get; set; }
        public int KmAtual { get; set; }
        public int TempoDeUsoAnos { get; set; }
        public string TipoGarantia { get; set; }
    }
}
