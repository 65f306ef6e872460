/*
 * Checks whether a payment condition appears in FAT_REFCRUZADA_PAGTO for an empresa, revenda and
 * transaction type.
 */
using MelveLin.Infra.Modulos;

namespace MelveLin.Faturamento.Modulo
{
    public class FatRefcruzadaPagtoModulo : BaseModulo
    {
        public int? RetornaCondicaoRefcruzadaPagto(int empresa, int revenda, string tipoTransacao, int condicao)
        {
            const string selectString = @"select CONDICAO 
                               from FAT_REFCRUZADA_PAGTO
                              where EMPRESA = :empresa
                                and REVENDA = :revenda
                                and TIPO_TRANSACAO = :tipoTransacao
                                and CONDICAO = :condicao ";

            // The query selects the very CONDICAO it filters on, so a non-null result always
            // equals the condicao argument. It serves as an existence test.
            return DbContext.ExecuteScalar<int?>(selectString,
                new
                {
                    empresa = empresa,
                    revenda = revenda,
                    tipoTransacao = tipoTransacao,
                    condicao = condicao,
                });
        }
    }
}
