/*
 * Sort orders for the titles report, 0 to 9 as the trailing comments note; the values are
 * implicit, so those comments stay true only while the order holds.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public enum RelTitulosOrdenacaoEnum
    {
        [Description("Data Emissão")]           DataEmissao,      //0 
        [Description("Data Vencimento")]         DataVencimento,   //1 
        [Description("Título")]                 Titulo,           //2 
        [Description("Cliente")]                Cliente,          //3 
        [Description("Banco")]                  Banco,            //4 
        [Description("Data Contábil")]          DataContabil,     //5 
        /// <summary>
        /// Values 6 to 9 have no counterpart in RelRazaoTitulosOrdenacao, which stops at
        /// DataContabil, 5.
        /// </summary>
        [Description("Usuário")]                Usuario,          //6 
        [Description("Cidade")]                 Cidade,           //7
        [Description("Tipo Título")]            TipoTitulo,       //8
        [Description("Nosso Número")]           NossoNumero       //9
    }
}
