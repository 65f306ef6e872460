using System.ComponentModel;

namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    /// <summary>
    /// Title types for the ledger report, numbered 0 to 4 in order. These numbers do not match
    /// RelTitulosTipoTituloEnum: here ContasAReceber is 0, there APagar is 0.
    /// </summary>
    public enum RelRazaoTitulosTipoTitulo
    {
        [Description("A Receber")]                  ContasAReceber,                
        [Description("A Pagar")]                    ContasAPagar,                  
        [Description("Cheque")]                     Cheques,                 
        [Description("Adiantamentos")]              Adiantamentos,      
        [Description("Cartão")]                     CartaoCredito
    }
}
