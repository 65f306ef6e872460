/*
 * Plain holder of cost center, account, nature and level values, with no prefix, defaults or
 * annotations. CentroCusto is an int here, not a string.
 */
using System.ComponentModel.DataAnnotations;


namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRfaModel
    {
        public string NumeroDn { get; set; }
        public int CentroCusto { get; set; }
        public string DesCentroCusto { get; set; }
        public string Conta { get; set; }
        public string DesConta { get; set; }
        public string Natureza { get; set; }
        public string Nivel { get; set; }

    }
}
