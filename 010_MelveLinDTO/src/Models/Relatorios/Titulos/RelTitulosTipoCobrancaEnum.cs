/*
 * Collection types for the titles report, with implicit values 0 to 7 as the trailing comments
 * record.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public enum RelTitulosTipoCobrancaEnum
    {
        [Description("Carteira")]               Carteira,                   //0
        [Description("Cobrança Simples")]       CobrancaSimples,            //1		
        [Description("Cobrança com Desconto")]  CobrancaComDesconto,        //2					
        [Description("Cobrança Judicial")]      CobrancaJudicial,           //3      
        [Description("Caução")]                 Caucao,                     //4					
        [Description("Pagamento por Conta")]    PagamentoPorConta,          //5					
        [Description("Vendor")]                 Vendor,                     //6					
        /// <summary>
        /// This member name contains an accented letter, which C# allows; every reference must
        /// spell it ChequeEmCustódia exactly.
        /// </summary>
        [Description("Cheque em Custódia")]     ChequeEmCustódia,           //7 
    }
}
