/*
 * Vehicle characteristics with no validation attributes. Pacote is a non-nullable char, and
 * besides the strings only DtaCompraFabrica may be null.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiVeiculoCaracteristicasModel
    {
        public int Empresa { get; set; }
        public string Veiculo { get; set; }
        public string Modelo { get; set; }
        public string Cor { get; set; }
        public string Opcionais { get; set; }
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        public char Pacote { get; set; }
        public DateTime? DtaCompraFabrica { get; set; }
    }
}
