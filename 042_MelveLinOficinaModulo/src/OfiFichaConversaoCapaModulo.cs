/*
 * Reads header rows of OFI_FICHA_CONVERSAO_CAPA, either by chassis or by empresa and revenda with
 * an optional invoice number and series. Both queries select the same eight columns.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Text;
using FichaConversaoCapaModel = MelveLin.DTO.Models.Oficina.FichaConversaoCapaModel;

namespace MelveLin.Oficina.Modulo
{
    public class OfiFichaConversaoCapaModulo : BaseModulo
    {
        public OfiFichaConversaoCapaModulo(IMelveLinDbContext dbContext = null)
           : base(dbContext)
        { }

        /// <summary>
        /// Matches the chassis exactly and orders by empresa, revenda and invoice number, so rows
        /// from the same store group together.
        /// </summary>
        public IEnumerable<FichaConversaoCapaModel.OfiFichaConversaoCapaModel> ListarPorChassi(string chassi)
        {
            var sql = @"SELECT EMPRESA Empresa, 
                                 REVENDA Revenda, 
                                 NUMERO_NOTA_FISCAL NumeroNotaFiscal, 
                                 SERIE_NOTA_FISCAL SerieNotaFiscal,
                                 DTA_ENTRADA_EMISSAO DtaEntradaEmissao, 
                                 NRO_OS NroOs,
                                 DTA_ENTRADA_ABERTURA_OS DtaEntradaAberturaOs,
                                 KM Km
                            FROM OFI_FICHA_CONVERSAO_CAPA
                           WHERE CHASSI = :chassi
                        ORDER BY EMPRESA, 
                                 REVENDA, 
                                 NUMERO_NOTA_FISCAL";

            return this.DbContext.ObterLista<FichaConversaoCapaModel.OfiFichaConversaoCapaModel>(sql, new { chassi });
        }

        /// <summary>
        /// empresa and revenda always appear in the WHERE, with no check for zero. The optional
        /// filters only narrow within them.
        /// </summary>
        public IEnumerable<FichaConversaoCapaModel.OfiFichaConversaoCapaModel> Listar(int empresa, int revenda, long? numeroNotaFiscal = null, string serieNotaFiscal = "")
        {
            // A StringBuilder is used so the optional conditions can be appended after the fixed
            // WHERE.
            var sql = new StringBuilder(@"SELECT EMPRESA Empresa, 
                                 REVENDA Revenda, 
                                 NUMERO_NOTA_FISCAL NumeroNotaFiscal, 
                                 SERIE_NOTA_FISCAL SerieNotaFiscal,
                                 DTA_ENTRADA_EMISSAO DtaEntradaEmissao, 
                                 NRO_OS NroOs,
                                 DTA_ENTRADA_ABERTURA_OS DtaEntradaAberturaOs,
                                 KM Km
                            FROM OFI_FICHA_CONVERSAO_CAPA
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda");

            // Only null skips the number filter, so 0 still filters on NUMERO_NOTA_FISCAL = 0. The
            // series filter is skipped for null or empty, but not for whitespace.
            if (numeroNotaFiscal != null)
            {
                sql.Append(" AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal");
            }

            if (!string.IsNullOrEmpty(serieNotaFiscal))
            {
                sql.Append(" AND SERIE_NOTA_FISCAL = :serieNotaFiscal");
            }

            // Unlike ListarPorChassi, no ORDER BY is appended here. All four values are bound even
            // when their condition was left out.
            return this.DbContext.ObterLista<FichaConversaoCapaModel.OfiFichaConversaoCapaModel>(sql.ToString(), new
            {
                empresa,
                revenda,
                numeroNotaFiscal,
                serieNotaFiscal
            });
        }
    }
}
