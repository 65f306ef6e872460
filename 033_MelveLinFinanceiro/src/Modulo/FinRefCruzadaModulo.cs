/*
 * Reads cross-reference rows from FIN_REFCRUZADA for a given origin, either as full records or as
 * the single reference code that matches a fixed set of type filters.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Financeiro.Modulo
{
    public class FinRefCruzadaModulo: BuscaSelRegistro
    {
        public FinRefCruzadaOrigemModel[] GetRefCruzadaOrigem(int empresa, int revenda, int origem)
        {
            var sql = "select EMPRESA as Empresa, REVENDA as Revenda, REFCRUZADA as RefCruzada, TIPO as Tipo, TIPO_COBRANCA as TipoCobranca, \n                                   CAIXA as Caixa, BANCO as Banco, ORIGEM as Origem from FIN_REFCRUZADA" +
                $" where EMPRESA = {empresa} and REVENDA = {revenda} and ORIGEM = {origem} ";
            var lstRefCruzadaOrigem = Conexao.GetInstance().ObterLista<FinRefCruzadaOrigemModel>(sql, true);

            return lstRefCruzadaOrigem.ToArray();
        }

        public long ObterReferenciaCruzada(int empresa, int revenda, int? origem)
        {
            // The TIPO, TIPO_OPERACAO and TIPO_COBRANCA literals are fixed, so only empresa,
            // revenda and origem vary between calls.
            var SQL = @"SELECT
	                        fr.REFCRUZADA refCruzada
                        FROM
	                        FIN_REFCRUZADA fr
                        WHERE
	                        fr.EMPRESA = :empresa
	                        AND fr.REVENDA = :revenda
	                        AND fr.TIPO = 'ND'
	                        AND fr.TIPO_OPERACAO = 'LC'
	                        AND fr.TIPO_COBRANCA = 'C'
	                        AND fr.ORIGEM = :origem";

            // When origem is null, the SQL comparison ORIGEM = null matches no row. If the scalar
            // comes back null, .Value on the long? throws InvalidOperationException.
            return DbContext.ObterScalar<long?>(SQL, new { empresa, revenda, origem }).Value;
        }
    }
}
