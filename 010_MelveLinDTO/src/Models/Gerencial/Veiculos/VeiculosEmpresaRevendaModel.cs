/*
 * Holds identifying strings and numeric figures as settable properties, with no constructor or
 * logic. Strings start null and numbers start at zero. Most figures come in Mes1 and Mes2 pairs
 * kept as parallel fields.
 */
namespace MelveLin.DTO.Models.Gerencial.Veiculos
{
    public class VeiculosEmpresaRevendaModel
    {
        /// <summary>
        /// Only qtdMes1 and qtdMes2 are ints. Every other figure, including projQtd and mediaQtd,
        /// is a double, so derived quantities can hold fractions.
        /// </summary>
        public int qtdMes1 { get; set; }
        public int qtdMes2 { get; set; }
        public double lbtMes1 { get; set; }
        public double lbtMes2 { get; set; }
        public double lbuMes1 { get; set; }
        public double lbuMes2 { get; set; }
        public string empresaRevenda { get; set; }
        public string nomeEmpresa { get; set; }
        public string novoUsado { get; set; }
        public string descrNovoUsado { get; set; }
        public string _ordemLinha { get; set; }
        public double lbpMes1 { get; set; }
        public double lbpMes2 { get; set; }
        public double lgMes1 { get; set; }
        public double lgMes2 { get; set; }
        public double lucroBrutoVMes1 { get; set; }
        public double lucroGerencialMes1 { get; set; }
        public double lucroBrutoVMes2 { get; set; }
        public double lucroGerencialMes2 { get; set; }
        /// <summary>
        /// diasUteisMes and diasUteisPeriodo are doubles, so dividing one by the other is done in
        /// floating point without integer truncation. If the divisor is zero, the result is
        /// infinity or NaN rather than an exception.
        /// </summary>
        public double diasUteisMes { get; set; }
        public double diasUteisPeriodo { get; set; }
        public double projQtd { get; set; }
        public double mediaQtd { get; set; }
        public double projLb { get; set; }
        public double projLg { get; set; }
        public double projLbp { get; set; }
        public double despesa { get; set; }
        public double resultado { get; set; }
        public double qntAnoAnterior { get; set; }
	    public double retorno { get; set; }
        public double tac { get; set; }
        public double plus { get; set; }
        public double bonusFabrica { get; set; }
        public double bonusEmplacamento { get; set; }
        public double lucroBrutoFi { get; set; }
        public double valorVenda1 { get; set; }
        public double valorVenda2 { get; set; }
        public double perLucroGerencialMes1 { get; set; }
        public double perLucroGerencialMes2 { get; set; }
        public double valorVendaPres1 { get; set; }
        public double valorVendaPres2 { get; set; }

    }
}
