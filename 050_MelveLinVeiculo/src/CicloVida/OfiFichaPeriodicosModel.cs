/*
 * Plain mutable record of named fields with no validation or logic; System is imported only for
 * the DateTime type.
 */
using System;

namespace MelveLin.Veiculo.CicloVida
{
    public class OfiFichaPeriodicosModel
    {
        /// <summary>
        /// Status and RevisaoResetaData are single chars, holding '\0' until assigned.
        /// </summary>
        public char Status { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public char RevisaoResetaData { get; set; }
        public DateTime DataEmissao { get; set; }
        public int KmRevisao { get; set; }
        public string Chassi { get; set; }
        public int TipoRevisaoServico { get; set; }
        public int QtoMeses { get; set; }
    }
}
