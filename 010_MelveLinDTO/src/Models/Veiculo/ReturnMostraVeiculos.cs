/*
 * Row of a vehicle listing with sale date, identifiers, years, model and owner data. DtaVenda and
 * VlrNotaFiscal are nullable, while AnoModelo and AnoFabricacao default to 0 when unset.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ReturnMostraVeiculos
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime? DtaVenda { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public string CodFrota { get; set; }
        public int AnoModelo { get; set; }
        public int AnoFabricacao { get; set; }
        public string ListaNegra { get; set; }
        public string DesModelo { get; set; }
        public string Marca { get; set; }
        public string ProprietarioAtual { get; set; }
        /// <summary>
        /// VlrNotaFiscal is a double?, unlike the decimal amounts used in the other vehicle models.
        /// </summary>
        public double? VlrNotaFiscal { get; set; }
        public string NovoUsado { get; set; }
        public string NomeVendedor { get; set; }
    }
}
