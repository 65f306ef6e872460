/*
 * Groups identifying text, dates, and money and percentage figures as settable properties, with no
 * constructor or logic. Every string starts null and every number starts at zero until a caller
 * fills it. Money and percentage values are doubles, so totals summed over many instances can pick
 * up binary rounding.
 */
using System;




namespace MelveLin.DTO.Models.Gerencial.Veiculos
{
    public class VeiculosAnaliticoModel
    {
        public string _OrdemLinha { get; set; }
        public string desFamilia { get; set; }
        public string modelo { get; set; }
        public string desModelo { get; set; }
        public string opcionais { get; set; }
        public string chassi { get; set; }
        public int vendedor { get; set; }
        public string nomeVendedor { get; set; }
        public string nomeCliente { get; set; }
        public string cidade { get; set; }
        /// <summary>
        /// revendaNota is an int while revenda below is a string, so the two values need a
        /// conversion before they can be compared.
        /// </summary>
        public int revendaNota { get; set; }
        public int numeroNotaNFSaida { get; set; }
        /// <summary>
        /// dtaVenda and dtaEntrada are non-nullable, so an unset value reads as DateTime.MinValue.
        /// Only dtaDevolucao can be null.
        /// </summary>
        public DateTime dtaVenda { get; set; }
        public int numeroNotaNFEntrada { get; set; }
        public DateTime dtaEntrada { get; set; }
        public DateTime? dtaDevolucao { get; set; }
        public double valorVenda { get; set; }
        public double valorCustoContabil { get; set; }
        public double valorCustoPresente { get; set; }
        public double valorCustoHistorico { get; set; }
        public int departamento { get; set; }
        /// <summary>
        /// empresa and revenda are strings here but ints in VeiculosEstoqueModel, so matching the
        /// two models on them needs a conversion.
        /// </summary>
        public string empresa { get; set; }
        public string revenda { get; set; }
        public string veiculo { get; set; }
        public string novoUsado { get; set; }
        public string situacao { get; set; }
        public string tipoMov { get; set; }
        public string proposta { get; set; }
        public string revendaProposta { get; set; }
        public string negociacao { get; set; }
        public double cortesia { get; set; }
        public double valFI { get; set; }
        public double valFI1 { get; set; }
        public double valFI2 { get; set; }
        public double vendaInterna { get; set; }
        public double valorVendaPresente { get; set; }
        public double valorVendaBruta { get; set; }
        public double valorVendaInterna { get; set; }
        public double valorBonusFabrica { get; set; }
        public double percentualRentabilidadeBruta { get; set; }
        public double percentualRentabilidadePresente { get; set; }
        public double percentualRentabilidadeHistorica { get; set; }
        public double valorRentabilidadeBruta { get; set; }
        public double valorRentabilidadePresente { get; set; }
        public double valorRentabilidadeHistorica { get; set; }
        public double lucroBrutoV { get; set; }
        public double lucroGerencial { get; set; }
        public double percentualBruto { get; set; }
        public double valBonusVenda { get; set; }
    }
}
