/*
 * Looks up a user linked to the given function in GER_FUNCAO_USUARIO other than the one passed in,
 * returning that user code or null.
 */
using MelveLin.Infra.Modulos;

namespace MelveLin.Geral.Modulos
{
    public class GerFuncaoUsuarioModulo : BaseModulo
    {
        public int? RetornaUsuarioAprovador(int usuario, int funcao)
        {
            string sql = @" select USUARIO            
                              from GER_FUNCAO_USUARIO 
                             where FUNCAO = :funcao        
                               and USUARIO <> :usuario ";
            return DbContext.ObterScalar<int?>(sql, new
            {
                usuario,
                funcao
            });
        }
    }
}
