/*
 * Breaks a vehicle sale value into price parts, taxes, discounts, a subtotal and a total.
 * Opcionais and several tax, subtotal and total fields are double while the rest are decimal, so
 * arithmetic that mixes the two types needs explicit casts.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ValorVendaVeiculosModel
    {
        public decimal? Basico {get; set;}
        public double? Opcionais {get; set;}
        public decimal? Frete {get; set;}
        public decimal? Seguro {get; set;}
        public decimal? Acessorios {get; set;}
        public decimal? Ipi {get; set;}
        public decimal? ValorIcmsSt {get; set;}
        public decimal? ValorBaseIcmsSt {get; set;}
        public decimal? ValorFcpSt {get; set;}
        public decimal? Desconto {get; set;}
        public decimal? Bonus {get; set;}
        public double? ValorIcmsDesonerado {get; set;}
        public double? ValorDescIr {get; set;}
        public double? SomaValoresPisCofinsCsll {get; set;}
        public double? Subtotal {get; set;}
        public double? Total {get; set;}
        public string IcmsDesoneradoDescontadoNota {get; set;}
    }
}
