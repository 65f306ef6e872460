/*
 * Manages the fiscal benefit codes linked to a company and taxation code in
 * GER_CODTRIB_BENEFFISCAL. It can list them, render them as one delimited string, and insert,
 * update or delete rows. Lookups, and the duplicate checks before insert and update, all start
 * from the query text built by sqlBuscaCodigosBenefFiscal. Inserts and updates then add a filter
 * on the code itself. Both reject an empty code and pass the code through
 * validaCaracteresCodBenefFiscal before touching the database, so an invalid code never reaches
 * the duplicate check.
 */
using MelveLin.DTO.Models.Geral.CodigoTributacao;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Extensions;

namespace MelveLin.Geral.Modulos
{
    public class GerCodTribBeneFiscalModulo : GerCodigoTributacaoModulo
    {
        /// <summary>
        /// Joins every returned code into one string, each prefixed with cBenef: and separated by a
        /// pipe. For codes SP1 and SP2 the result is cBenef:SP1|cBenef:SP2, and with no rows it
        /// stays empty. The count only decides whether a separator goes before the item.
        /// </summary>
        public string BuscaCodigosBeneficiosFiscal(CodigoBeneficioFiscalModel parametros)
        {
            var count = 0;
            string retorno = "";
            var sql = sqlBuscaCodigosBenefFiscal(parametros.Empresa, parametros.CodigoTributacao);
            var beneficiosFiscais = base.DbContext.Query<CodigoBeneficioFiscalModel>(sql, parametros);
            foreach (var beneficioFiscal in beneficiosFiscais)
            {
                retorno += (count > 0 ? "|" : "") + "cBenef:" + beneficioFiscal.CodigoBeneficioFiscal;
                count++;
            }
            return retorno;
        }
        /// <summary>
        /// Runs the same query as the string form but returns a list. The anonymous object supplies
        /// Empresa and CodigoTributacao as bind values.
        /// </summary>
        public List<CodigoBeneficioFiscalModel> GetCodigoBeneficioFiscal(int Empresa, int CodigoTributacao)
        {
            string sql = sqlBuscaCodigosBenefFiscal(Empresa, CodigoTributacao);
            return DbContext.ObterLista<CodigoBeneficioFiscalModel>(sql, new { Empresa, CodigoTributacao });
        }
        public void InsertCodigoBeneficioFiscal(CodigoBeneficioFiscalModel dados)
        {
            if (dados.CodigoBeneficioFiscal != "")
            {
                validaCaracteresCodBenefFiscal(dados.CodigoBeneficioFiscal);
                var sqlCheck = sqlBuscaCodigosBenefFiscal(dados.Empresa, dados.CodigoTributacao);
                sqlCheck += "AND BF.COD_BENEF_FISCAL = :CodigoBeneficioFiscal";
                // A true scalar from the narrowed query is taken as an existing row for this
                // company, taxation code and benefit code, and the insert stops with status 412.
                if (base.DbContext.ObterScalar<bool>(sqlCheck, new { dados.Empresa, dados.CodigoTributacao, dados.CodigoBeneficioFiscal }))
                    throw new BeltaroException("Registro já existente!", statusCode: 412);

                string sql = @"INSERT INTO GER_CODTRIB_BENEFFISCAL
                                VALUES
                                (:Empresa, :CodigoTributacao, :CodigoBeneficioFiscal)";

                base.DbContext.Execute(sql, dados);
            }
            else
                throw new BeltaroException("Não é possível inserir um registro inexistente!", statusCode: 412);
        }
        public void AlteraCodigoBeneficioFiscal(CodigoBeneficioFiscalModel dados)
        {
            if (dados.CodigoBeneficioFiscal != "")
            {
                validaCaracteresCodBenefFiscal(dados.CodigoBeneficioFiscal);
                var sqlCheck = sqlBuscaCodigosBenefFiscal(dados.Empresa, dados.CodigoTributacao);
                sqlCheck += "AND BF.COD_BENEF_FISCAL = :CodigoBeneficioFiscal";
                if (base.DbContext.ObterScalar<bool>(sqlCheck, new { dados.Empresa, dados.CodigoTributacao, dados.CodigoBeneficioFiscal }))
                    throw new BeltaroException("Registro já existente!", statusCode: 412);

                // The WHERE clause locates the row by CodigoBeneficioFiscalAntigo while SET writes
                // CodigoBeneficioFiscal, so the model must carry both the old and the new code.
                // The duplicate check above runs against the new code.
                string sql = @"UPDATE GER_CODTRIB_BENEFFISCAL
                                    SET EMPRESA = :Empresa,
	                                    CODIGO_TRIBUTACAO = :CodigoTributacao,
			                            COD_BENEF_FISCAL = :CodigoBeneficioFiscal
                                    WHERE EMPRESA = :Empresa
                                    AND CODIGO_TRIBUTACAO = :CodigoTributacao
                                    AND COD_BENEF_FISCAL = :CodigoBeneficioFiscalAntigo";

                base.DbContext.Execute(sql, dados);
            }
            else
                throw new BeltaroException("Não é possível alterar um registro inexistente!", statusCode: 412);
        }
        public void DeletaCodigoBeneficioFiscal(CodigoBeneficioFiscalModel dados)
        {
            string sql = @"DELETE FROM GER_CODTRIB_BENEFFISCAL 
                                 WHERE EMPRESA = :Empresa
                                 AND CODIGO_TRIBUTACAO = :CodigoTributacao 
                                 AND COD_BENEF_FISCAL = :CodigoBeneficioFiscal";
                   
            base.DbContext.Execute(sql, dados);
        }
        /// <summary>
        /// Requires at least two characters, and requires everything from the third character on to
        /// be digits; the first two characters are not checked. For AB123 the tested part is 123
        /// and passes. For AB it is empty, which the + in the pattern rejects.
        /// </summary>
        public void validaCaracteresCodBenefFiscal(string codBenefFiscal)
        {
            if(codBenefFiscal.Length > 1)
            {
                if (!codBenefFiscal.Substring(2).IsMatch("^[0-9]+$"))
                    throw new BeltaroException("Os demais caracteres do código após as letras iniciais precisam ser números!", statusCode: 412);
            }
            else
                throw new BeltaroException("O código precisa ter mais de 1 caracter!", statusCode: 412);
        }
    }
}
