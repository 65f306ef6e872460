/*
 * Serves asset (bem) lookups. One method configures and runs a SelRegistro picker listing the
 * assets of an empresa and revenda that are still active today. Another reads an asset's conta
 * patrimonial and centro de custo together with their descriptions. Both read through the
 * inherited DbContext, and the picker also asks it which SQL dialect to use when formatting
 * today's date; neither method writes.
 */
using MelveLin.DTO.Enums.Financeiro;
using MelveLin.DTO.Interfaces.Contabilidade.AtivoFixo;
using MelveLin.DTO.Models.Contabilidade.AtivoFixo;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Text;

namespace MelveLin.Contabilidade.Modulo.AtivoFixo
{
    public class AfxBemModulo : BaseModulo, IAfxBemModulo
    {
        #region CONSTRUTORES

        public AfxBemModulo(IMelveLinDbContext dbContext = null)
            : base(dbContext)
        {
        }

        #endregion

        #region MÔDULOS
        #endregion

        #region PROPRIEDADES
        #endregion

        #region MÉTODOS

        /// <summary>
        /// The component is configured with integer keys (fChaveTipoString false), "." between
        /// fields and "," between records, keyed on "Código Bem" with three columns; multipla and
        /// selecionados are passed through to it unchanged.
        /// </summary>
        public SelRegistro SelRegistro(int empresa, int revenda, bool bemTransferencia, string selecionados = "", bool multipla = false)
        {
            var registro = new SelRegistro
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fMultiplaEscolha = multipla,
                fCampoChave = "Código Bem",
                fCampoDescricao = "Descrição",
                Colunas = new string[] { "Código Bem", "Agregado", "Descrição" }
            };

            // An asset is listed unless it has a total write-off (PARCIAL_TOTAL = 'T') or a
            // transfer whose movement type is 'BT' dated on or before today, so events dated after
            // today do not hide it. empresa and revenda are written into the text as integers.
            // Today's date is rendered by CNPUtils.DataPSql for SQL Server, or for any other
            // connection as Oracle. With bemTransferencia the outer query also keeps only AGREGADO
            // = 0 rows, and rows come out ordered by asset, then agregado.
            registro.fCommandText =
                $@"SELECT BEM.BEM, BEM.AGREGADO, BEM.DES_BEM
                                    FROM AFX_BEM BEM
                                   WHERE BEM.EMPRESA = {empresa}
                                     AND BEM.REVENDA = {revenda}
                                     AND NOT EXISTS( SELECT  1
                                                           FROM    AFX_BAIXA AFB
                                                           WHERE   AFB.EMPRESA = BEM.EMPRESA
                                                           AND     AFB.REVENDA = BEM.REVENDA
                                                           AND     AFB.BEM = BEM.BEM
                                                           AND     AFB.AGREGADO = BEM.AGREGADO
                                                           AND     AFB.PARCIAL_TOTAL = 'T'
                                                           AND     AFB.DTA_BAIXA <= {CNPUtils.DataPSql(DateTime.Today , DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE")})
                                     AND NOT EXISTS( SELECT  1
                                                           FROM    AFX_TRANSFERENCIA AFT
                                                           INNER   JOIN AFX_TIPO_MOVIMENTO AFM
                                                           ON      AFM.TIPO_MOVIMENTO = AFT.TIPO_MOVIMENTO
                                                           AND     AFM.IDENTIF = 'BT'
                                                           WHERE   AFT.EMPRESA = BEM.EMPRESA
                                                           AND     AFT.REVENDA = BEM.REVENDA
                                                           AND     AFT.BEM = BEM.BEM
                                                           AND     AFT.AGREGADO = BEM.AGREGADO
                                                           AND     AFT.DTA_TRANSFERENCIA <= {CNPUtils.DataPSql(DateTime.Today , DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE")})
                                                           {(bemTransferencia ? "AND BEM.AGREGADO = 0" : "")}
                                    ORDER BY BEM.BEM, BEM.AGREGADO";

            // The command text and the selection are both assigned before execute is called, which
            // is why execute comes last.
            registro.fSelecionados = selecionados;
            registro.execute();

            return registro;
        }
        /// <summary>
        /// Obter os dados de conta patrimonial e 
        /// centro de custo de um bem
        /// </summary>
        public DadosBemModel DadosBem(DadosBemRequest request)
        {

            // Because of the inner joins, an asset with no matching row in AFX_CONTA_PATRIMONIAL
            // or CTB_CENTRO_CUSTO for the same empresa and revenda yields no row at all. The
            // :Empresa, :Revenda, :Bem and :Agregado markers are bound from the request object's
            // properties, and the column aliases give the names the result is mapped by.
            return base.DbContext.Obter<DadosBemModel>(
                new StringBuilder
                (@"   SELECT  BEM.EMPRESA Empresa,
                                                                BEM.REVENDA Revenda,
                                                                BEM.BEM Bem,
                                                                BEM.AGREGADO Agregado,
                                                                BEM.CONTA_PATRIMONIAL ContaPatrimonial,
                                                                CTP.DES_CONTA_PATRIMONIAL DesContaPatrimonial,
                                                                BEM.CENTRO_CUSTO CentroCusto,
                                                                CTC.DES_CENTRO_CUSTO DesCentroCusto
                                                        FROM    AFX_BEM BEM
                                                        INNER   JOIN AFX_CONTA_PATRIMONIAL CTP
                                                        ON      CTP.EMPRESA = BEM.EMPRESA
                                                        AND     CTP.REVENDA = BEM.REVENDA
                                                        AND     CTP.CONTA_PATRIMONIAL = BEM.CONTA_PATRIMONIAL
                                                        INNER   JOIN CTB_CENTRO_CUSTO CTC
                                                        ON      CTC.EMPRESA = BEM.EMPRESA
                                                        AND     CTC.REVENDA = BEM.REVENDA
                                                        AND     CTC.CENTRO_CUSTO = BEM.CENTRO_CUSTO
                                                        WHERE   BEM.EMPRESA = :Empresa
                                                        AND     BEM.REVENDA = :Revenda
                                                        AND     BEM.BEM = :Bem
                                                        AND     BEM.AGREGADO = :Agregado").ToString(), request);
        }


        #endregion
    }
}
