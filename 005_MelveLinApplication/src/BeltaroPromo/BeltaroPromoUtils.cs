/*
 * Reports whether the BeltaroPromo integration is usable for one company: the "ILP" product must
 * be released for it, and its parameter row must have a motor URL and a company id filled in.
 */
using MelveLin.Geral;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils;
using System;

namespace MelveLin.Application.BeltaroPromo
{
    public class BeltaroPromoUtils
    {
        public static bool BeltaroPromoAtivo(int empresa)
        {
            if (!ChaveMelveLinModulo.ProdutoLiberado(empresa, "ILP", false))
            {
                return false;
            }

            // coalesce turns NULL into a single space, so both NULL and ' ' count as blank and
            // fail the filter.
            var sql = $@"SELECT count(0)
					FROM GER_PARAMETRO_BELTARO_PROMO 
					WHERE EMPRESA = {empresa} 
                      and coalesce(URL_MOTOR, ' ') != ' '
                      and coalesce(COMPANY_ID, ' ') != ' '";

            if (Conexao.GetInstance().GetScalar<Int32>(sql) > 0)
            {
                return true;
            }

            return false;
        }
    }
}
