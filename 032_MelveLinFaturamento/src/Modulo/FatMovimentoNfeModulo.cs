/*
 * Writes and deletes rows in FAT_MOVIMENTO_NFE, each holding an invoice XML payload and keyed by
 * EMPRESA, REVENDA, TIPO_TRANSACAO, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL and CONTADOR. Both write
 * paths build a FatMovimentoNfeBelrorixModel and run the same existence query first. They insert
 * only when that query's result is not greater than zero, so calling them again for the same key
 * writes nothing. The company and revenda held by the instance set the key for
 * GravarFatMovimentoNfe and the delete, while GravarXmlFatMovimentoNfe takes them from the header
 * model it receives.
 */
using System;
using System.Data.Common;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;

namespace MelveLin.Faturamento.Modulo
{
	public class FatMovimentoNfeModulo : BaseModulo
	{
        /// <summary>
        /// Set only by the constructors that take them; with the context-only constructor both stay
        /// 0, so the key used by GravarFatMovimentoNfe and DeletarRegFatMovimentoNfe then has
        /// company and revenda 0.
        /// </summary>
        private readonly Int32 Empresa;
        private readonly Int32 Revenda;
		
        public FatMovimentoNfeModulo(IMelveLinDbContext _dbContext) : base(_dbContext) { }
        public FatMovimentoNfeModulo(Int32 empresa, Int32 revenda) : this(empresa, revenda, null) { }
        public FatMovimentoNfeModulo(Int32 empresa, Int32 revenda, IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            Empresa = empresa;
            Revenda = revenda;
        }

        #region Métodos Públicos

        /// <summary>
        /// Returns 0 when a row with the same six-part key already exists; otherwise returns
        /// whatever DbContext.Execute reports for the insert.
        /// </summary>
        public Int32 GravarFatMovimentoNfe(Byte[] xml, FatMovimentoDescLivreModel notaItem, Byte[] digVal, DbTransaction transaction)
        {
            Int32 retorno = 0;

            FatMovimentoNfeBelrorixModel nfe = new FatMovimentoNfeBelrorixModel
            {
                Empresa = Empresa,
                Revenda = Revenda,
                NumeroNotaFiscal = notaItem.NumeroNotaFiscal,
                SerieNotaFiscal = notaItem.SerieNotaFiscal,
                TipoTransacao = notaItem.TipoTransacao,
                Contador = notaItem.Contador,
                XmlNfe = xml
            };

            // DIG_VAL is stored as Base64 text: for example bytes {1, 2, 3} become "AQID". When
            // digVal is null the property is never assigned, so the model's default value is bound
            // to :DigVal.
            if (digVal != null)
            {
                nfe.DigVal = Convert.ToBase64String(digVal);
            }

            // The lookup is run without the transaction argument; only the insert below receives
            // it.
            if (VerificarSeExisteFatMovimentoNfe(nfe) <= 0)
            {
                retorno = CriarRegistroFatMovimentoNfe(nfe, transaction);
            }

            return retorno;
        }

        #endregion

        #region Métodos Privados

        /// <summary>
        /// The model's property names match the :Empresa, :Revenda, :TipoTransacao,
        /// :NumeroNotaFiscal, :SerieNotaFiscal and :Contador placeholders, so the whole model
        /// serves as the parameter object. Callers treat only a result greater than zero as
        /// "already stored".
        /// </summary>
        private Int32 VerificarSeExisteFatMovimentoNfe(FatMovimentoNfeBelrorixModel nfe)
        {

            string sql = @"select
	                        fmn.NUMERO_NOTA_FISCAL,
	                        fmn.EMPRESA,
	                        fmn.REVENDA,
	                        fmn.TIPO_TRANSACAO,
	                        fmn.CONTADOR
                        from
	                        FAT_MOVIMENTO_NFE fmn
                        where
	                        fmn.EMPRESA = :Empresa
	                        and fmn.REVENDA = :Revenda
	                        and fmn.TIPO_TRANSACAO = :TipoTransacao
	                        and fmn.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
	                        and fmn.SERIE_NOTA_FISCAL = :SerieNotaFiscal
	                        and fmn.CONTADOR = :Contador";

            return DbContext.ObterScalar<int>(sql, nfe);
        }

        /// <summary>
        /// Writes all eight columns, including DIG_VAL, inside the caller's transaction, and
        /// returns Execute's result unchanged.
        /// </summary>
        private Int32 CriarRegistroFatMovimentoNfe(FatMovimentoNfeBelrorixModel nfe, DbTransaction transaction)
        {
            string sql = @"INSERT INTO FAT_MOVIMENTO_NFE (EMPRESA,
                                                       REVENDA,
                                                       NUMERO_NOTA_FISCAL,
                                                       SERIE_NOTA_FISCAL,
                                                       TIPO_TRANSACAO,
                                                       CONTADOR,
                                                       DIG_VAL,
                                                       XML_NFE)
                                               VALUES (:Empresa,
                                                       :Revenda,
                                                       :NumeroNotaFiscal,
                                                       :SerieNotaFiscal,
                                                       :TipoTransacao,
                                                       :Contador,
                                                       :DigVal,
                                                       :XmlNfe)";

            return DbContext.Execute(sql, nfe, transaction);
        }


        /// <summary>
        /// The key comes from the instance's Empresa/Revenda plus the four arguments. The result is
        /// a message rather than a count: the success text appears when Execute reports more than
        /// zero affected rows, the other text otherwise. No transaction is passed.
        /// </summary>
        public string DeletarRegFatMovimentoNfe(long numeroNF, string serieNF, string tipoTransacao, int contador)
        {
            string sql = @"DELETE FROM FAT_MOVIMENTO_NFE
                         WHERE EMPRESA = :Empresa
                           and REVENDA = :Revenda
                           and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                           and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                           and TIPO_TRANSACAO = :TipoTransacao
                           and CONTADOR = :Contador";

            // The anonymous type's member names must match the placeholder names in the DELETE, or
            // the binding fails.
            var parametros = new
            {
                Empresa = this.Empresa,
                Revenda = this.Revenda,
                NumeroNotaFiscal = numeroNF,
                SerieNotaFiscal = serieNF,
                TipoTransacao = tipoTransacao,
                Contador = contador
            };

            var regAfeados  = DbContext.Execute(sql, parametros);

            if (regAfeados > 0) return "Registro excluído com sucesso";
            return "Nenhum registro foi excluído";
        }

        #endregion

        /// <summary>
        /// Unlike GravarFatMovimentoNfe, the key is taken entirely from capaNotaFiscal, not from
        /// this instance's fields. DIG_VAL is not part of this insert. Returns true only when the
        /// insert affects at least one row; returns false when the key already exists.
        /// </summary>
        public bool GravarXmlFatMovimentoNfe(byte[] xml ,DTO.Models.Geral.FatMovimentoCapaDadosModel capaNotaFiscal, System.Data.IDbTransaction transaction = null)
        {
            FatMovimentoNfeBelrorixModel nfe = new FatMovimentoNfeBelrorixModel
            {
                Empresa = capaNotaFiscal.Empresa,
                Revenda = capaNotaFiscal.Revenda,
                NumeroNotaFiscal = capaNotaFiscal.NumeroNotaFiscal,
                SerieNotaFiscal = capaNotaFiscal.SerieNotaFiscal,
                TipoTransacao = capaNotaFiscal.TipoTransacao,
                Contador = capaNotaFiscal.Contador,
                XmlNfe = xml
            };

            if(VerificarSeExisteFatMovimentoNfe(nfe) <= 0)
            {
                string sql = @"INSERT INTO FAT_MOVIMENTO_NFE (EMPRESA,
                                                       REVENDA,
                                                       NUMERO_NOTA_FISCAL,
                                                       SERIE_NOTA_FISCAL,
                                                       TIPO_TRANSACAO,
                                                       CONTADOR,
                                                       XML_NFE)
                                               VALUES (:Empresa,
                                                       :Revenda,
                                                       :NumeroNotaFiscal,
                                                       :SerieNotaFiscal,
                                                       :TipoTransacao,
                                                       :Contador,
                                                       :XmlNfe)";

                return DbContext.Execute(sql, nfe, transaction) > 0;
            }
            return false;
        }
    }
}
