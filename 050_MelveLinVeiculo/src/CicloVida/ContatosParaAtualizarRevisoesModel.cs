/*
 * Holds one contact's revision data for a vehicle: company, dealership, contact, chassis, mileage,
 * service type and month count, with DifKm computed from the two mileage fields.
 */
using System;

namespace MelveLin.Veiculo.CicloVida
{
    public class ContatosParaAtualizarRevisoesModel
    {
        public char Status { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public char RevisaoResetaData { get; set; }
        public DateTime DataEmissao { get; set; }
        public int KmRevisao { get; set; }
        public int Km { get; set; }
        /// <summary>
        /// Computed on each read and not stored; e.g. KmRevisao 20000 with Km 15000 gives 5000.
        /// </summary>
        public int DifKm => KmRevisao - Km;
        public string Chassi { get; set; }
        public int TipoRevisaoServico { get; set; }
        public int QtoMeses { get; set; }
    }
}
