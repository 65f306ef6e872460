/*
 * Inserts one GER_USUARIO_HISTORICO row with the user, the given password value and a timestamp
 * obtained from FuncoesGerais.DataHoraBD.
 */
namespace MelveLin.Geral.Modulos.Cadastro.Usuarios;

using Infra.Modulos;

public class GerUsuarioHistorico : BaseModulo
{
    public void GravaHistoricoSenha(int usuario, string senha)
    {
        const string strSql = @"insert into GER_USUARIO_HISTORICO (USUARIO, DTA_SENHA, SENHA)
                                   values (:usuario, :dataHoraBd, :senha) ";

        DbContext.Execute(strSql, new { usuario, senha, dataHoraBd = new FuncoesGerais().DataHoraBD(null) });
    }
}
