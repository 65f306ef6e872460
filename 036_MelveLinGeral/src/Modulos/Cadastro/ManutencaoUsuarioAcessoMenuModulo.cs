/*
 * Lists printer and form records for an empresa, mapping columns to properties through SQL
 * aliases. The first two methods build their SQL by inserting the integer arguments into the text
 * and query through Conexao.GetInstance(), while the third binds named parameters through
 * DbContext and sorts its rows.
 */
namespace MelveLin.Geral.Modulos.Cadastro;

using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Configuracao.Cadastro;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

public class ManutencaoUsuarioAcessoMenuModulo : BaseModulo
{
    public IList<GerImpressoraCadastro> ObterImpressorasCadastro(int empresa, int revenda)
    {
        // Filters on both empresa and revenda and adds no ORDER BY clause.
        var sql =
            @"SELECT EMPRESA Empresa, REVENDA Revenda, IMPRESSORA Impressora, DES_IMPRESSORA DesImpressora FROM  GER_IMPRESSORA " +
            $"WHERE EMPRESA = {empresa} AND REVENDA = {revenda}";

        var lista = Conexao.GetInstance().ObterLista<GerImpressoraCadastro>(sql);

        return lista;
    }

    public IList<GerFormularioCapaCadastro> ObterFormularioCapaCadastro(int empresa)
    {
        var sql =
            @"SELECT EMPRESA Empresa, FORMULARIO Formulario, DES_FORMULARIO DesFormulario, TIPO_FORMULARIO TipoFormulario FROM  GER_FORMULARIO_CAPA " +
            $"WHERE EMPRESA = {empresa} ";

        var lista = Conexao.GetInstance().ObterLista<GerFormularioCapaCadastro>(sql);

        return lista;
    }
    
    /// <summary>
    /// Narrows ObterFormularioCapaCadastro to one TIPO_FORMULARIO and orders the rows by EMPRESA,
    /// then FORMULARIO.
    /// </summary>
    public IList<GerFormularioCapaCadastro> ObterFormularioCapaCadastroPorTipo(int empresa, string tipoFormulario)
    {
        var sql =
            @"SELECT EMPRESA Empresa, FORMULARIO Formulario, DES_FORMULARIO DesFormulario, TIPO_FORMULARIO TipoFormulario FROM  GER_FORMULARIO_CAPA " +
            "WHERE EMPRESA = :empresa AND TIPO_FORMULARIO = :tipoFormulario ORDER BY EMPRESA, FORMULARIO";

        var lista = DbContext.ObterLista<GerFormularioCapaCadastro>(sql, new { empresa, tipoFormulario } );

        return lista;
    }
}
