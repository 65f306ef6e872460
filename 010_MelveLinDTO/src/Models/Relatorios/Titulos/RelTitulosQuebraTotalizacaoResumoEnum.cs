/*
 * Break and subtotal options for the titles report summary, numbered 0 to 7 by declaration order;
 * the trailing comma after Cidade is allowed and adds no member.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public enum RelTitulosQuebraTotalizacaoResumoEnum
    {
        [Description("Banco")]              Banco,          //0
        [Description("Origem")]             Origem,         //1
        [Description("Cliente")]            Cliente,        //2
        [Description("Usuário")]            Usuario,        //3
        [Description("Departamento")]       Departamento,   //4
        [Description("Tipo Título")]        TipoTitulo,     //5
        [Description("Tpo Cobrança")]       TipoCobranca,   //6
        [Description("Cidade")]             Cidade,         //7
    }
}
