/*
 * Reads and writes rows of OFI_PECA_DEFEITUOSA through the shared DbContext. Each call binds the
 * colon-prefixed SQL parameters by name from the request model or record it is given. Every method
 * takes an optional transaction and passes it through unchanged, so a caller can run several steps
 * as one unit of work. The calls follow a part's life: an imported part is deleted before
 * re-import and inserted again, and its OS/SG items are read for the receipt invoice. The items
 * are then marked as received, and the received but unsent SGs are finally offered in a
 * multi-choice selector.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Workshop defective parts (OFI_PECA_DEFEITUOSA). A row is identified by EMPRESA, REVENDA,
    /// CONTATO, NRO_SG and ITEM_ESTOQUE. SITUACAO '1' is an imported part and '3' a part whose
    /// receipt invoice was issued; SITUACAO_ENVIO '1' is a part not yet sent back.
    /// </summary>
    public class OfiPecaDefeituosaModulo : BaseModulo
    {
        /// <summary>
        /// Shared select list for the single-row read. Each column is aliased to the model's
        /// property name so the mapper fills OfiPecaDefeituosaModel by name. A new column needs a
        /// matching property, and matching entries in the INSERT and UPDATE statements below.
        /// </summary>
        private const string CAMPOS_OFI_PECA_DEFEITUOSA = @"OPD.EMPRESA Empresa,
                        OPD.REVENDA Revenda,
                        OPD.CONTATO Contato,
                        OPD.NRO_SG NroSg,
                        OPD.ITEM_ESTOQUE ItemEstoque,
                        OPD.QUANTIDADE Quantidade,
                        OPD.PRC_UNITARIO PrcUnitario,
                        OPD.VAL_IPI ValIpi,
                        OPD.SITUACAO Situacao,
                        OPD.DEFEITO Defeito,
                        OPD.FORNECEDOR Fornecedor,
                        OPD.TIPO_GARANTIA TipoGarantia,
                        OPD.CODIGO_TRIBUTACAO CodigoTributacao,
                        OPD.DTA_VENDA DtaVenda,
                        OPD.DTA_CERTIFICADO_GAR DtaCertificadoGar,
                        OPD.NRO_OS NroOs,
                        OPD.SITUACAO_ENVIO SituacaoEnvio,
                        OPD.CONTATO_NOTA_REC ContatoNotaRec,
                        OPD.CONTATO_NOTA_REM ContatoNotaRem,
                        OPD.CONJUNTO Conjunto,
                        OPD.MENSAGEM_CONJUNTO MensagemConjunto,
                        OPD.VAL_BASE_ICMS_RETIDO ValBaseIcmsRetido,
                        OPD.VAL_ICMS_RETIDO ValIcmsRetido,
                        OPD.SOMA_ICMS_RETIDO SomaIcmsRetido,
                        OPD.DESCRICAO Descricao";

        /// <summary>
        /// Passes null as the context to the other constructor, which hands it to BaseModulo.
        /// </summary>
        public OfiPecaDefeituosaModulo() : this(null)
        {
        }

        public OfiPecaDefeituosaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        #region CRUD
        /// <summary>
        /// The part by its key; the OS number narrows the search only when given. Null when absent.
        /// </summary>
        public OfiPecaDefeituosaModel ObterRegistroOfiPecaDefeituosa(ObterRegistroOfiPecaDefeituosaRequestModel pFiltro, IDbTransaction transaction = null)
        {
            // The WHERE covers all five key columns, so it points at one part; the OS condition is
            // appended after it.
            var sql = $@"SELECT {CAMPOS_OFI_PECA_DEFEITUOSA}
                           FROM OFI_PECA_DEFEITUOSA OPD
                          WHERE OPD.EMPRESA = :Empresa
                            AND OPD.REVENDA = :Revenda
                            AND OPD.CONTATO = :Contato
                            AND OPD.NRO_SG = :NroSg
                            AND OPD.ITEM_ESTOQUE = :ItemEstoque";

            // Added only when NroOs has a value, so a null NroOs matches the row whatever its
            // NRO_OS. Example: with NroOs = 1500, a row whose NRO_OS is 1499 is no longer
            // returned.
            if (pFiltro.NroOs.HasValue)
                sql += " AND OPD.NRO_OS = :NroOs";

            return DbContext.Obter<OfiPecaDefeituosaModel>(sql, pFiltro, transaction);
        }

        public string CriaRegistroOfiPecaDefeituosa(OfiPecaDefeituosaModel registro, IDbTransaction transaction = null)
        {
            var sql = @"INSERT INTO OFI_PECA_DEFEITUOSA (
                            EMPRESA, REVENDA, CONTATO, NRO_SG, ITEM_ESTOQUE, QUANTIDADE, PRC_UNITARIO, VAL_IPI,
                            SITUACAO, DEFEITO, FORNECEDOR, TIPO_GARANTIA, CODIGO_TRIBUTACAO, DTA_VENDA,
                            DTA_CERTIFICADO_GAR, NRO_OS, SITUACAO_ENVIO, CONTATO_NOTA_REC, CONTATO_NOTA_REM,
                            CONJUNTO, MENSAGEM_CONJUNTO, VAL_BASE_ICMS_RETIDO, VAL_ICMS_RETIDO, SOMA_ICMS_RETIDO,
                            DESCRICAO)
                        VALUES (
                            :Empresa, :Revenda, :Contato, :NroSg, :ItemEstoque, :Quantidade, :PrcUnitario, :ValIpi,
                            :Situacao, :Defeito, :Fornecedor, :TipoGarantia, :CodigoTributacao, :DtaVenda,
                            :DtaCertificadoGar, :NroOs, :SituacaoEnvio, :ContatoNotaRec, :ContatoNotaRem,
                            :Conjunto, :MensagemConjunto, :ValBaseIcmsRetido, :ValIcmsRetido, :SomaIcmsRetido,
                            :Descricao)";

            // Zero inserted rows give a message instead of an exception. Database errors such as a
            // duplicate key are not caught here and reach the caller unchanged.
            if (DbContext.Execute(sql, registro, transaction) > 0)
                return "Registro gravado com sucesso";

            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Rewrites the row found by identificadorRegistro with the values of registro, key columns
        /// included.
        /// </summary>
        public string AlteraRegistroOfiPecaDefeituosa(OfiPecaDefeituosaModel registro, OfiPecaDefeituosaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The key columns are also in the SET list, so a row can be moved to a new key. The
            // WHERE binds Original* names, which must come from the combined model built below
            // from registro and identificadorRegistro.
            var sql = @"UPDATE OFI_PECA_DEFEITUOSA SET
                            EMPRESA = :Empresa,
                            REVENDA = :Revenda,
                            CONTATO = :Contato,
                            NRO_SG = :NroSg,
                            ITEM_ESTOQUE = :ItemEstoque,
                            QUANTIDADE = :Quantidade,
                            PRC_UNITARIO = :PrcUnitario,
                            VAL_IPI = :ValIpi,
                            SITUACAO = :Situacao,
                            DEFEITO = :Defeito,
                            FORNECEDOR = :Fornecedor,
                            TIPO_GARANTIA = :TipoGarantia,
                            CODIGO_TRIBUTACAO = :CodigoTributacao,
                            DTA_VENDA = :DtaVenda,
                            DTA_CERTIFICADO_GAR = :DtaCertificadoGar,
                            NRO_OS = :NroOs,
                            SITUACAO_ENVIO = :SituacaoEnvio,
                            CONTATO_NOTA_REC = :ContatoNotaRec,
                            CONTATO_NOTA_REM = :ContatoNotaRem,
                            CONJUNTO = :Conjunto,
                            MENSAGEM_CONJUNTO = :MensagemConjunto,
                            VAL_BASE_ICMS_RETIDO = :ValBaseIcmsRetido,
                            VAL_ICMS_RETIDO = :ValIcmsRetido,
                            SOMA_ICMS_RETIDO = :SomaIcmsRetido,
                            DESCRICAO = :Descricao
                        WHERE EMPRESA = :OriginalEmpresa
                          AND REVENDA = :OriginalRevenda
                          AND CONTATO = :OriginalContato
                          AND NRO_SG = :OriginalNroSg
                          AND ITEM_ESTOQUE = :OriginalItemEstoque";

            try
            {
                // If identificadorRegistro matches no row, Execute returns zero and the
                // not-updated message comes back without an error.
                if (DbContext.Execute(sql, new OfiPecaDefeituosaUpdateModel(registro, identificadorRegistro), transaction) > 0)
                    return "Registro atualizado com sucesso";

                return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // Any database failure, for example a key change that collides with an existing
                // row or a row referenced by a foreign key, becomes a BeltaroException. It carries
                // status code 412 (PreconditionFailed), and the database message is appended.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'OFI_PECA_DEFEITUOSA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.Message, "", null, (int)HttpStatusCode.PreconditionFailed);
            }
        }

        public string ExcluiRegistroOfiPecaDefeituosa(ExcluirPecaDefeituosaRequestModel pFiltro, IDbTransaction transaction = null)
        {
            // Unlike the read, NRO_OS is always part of this filter. A NULL NroOs therefore never
            // satisfies the equality, and nothing is deleted.
            var sql = @"DELETE FROM OFI_PECA_DEFEITUOSA
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND CONTATO = :Contato
                           AND NRO_SG = :NroSg
                           AND ITEM_ESTOQUE = :ItemEstoque
                           AND NRO_OS = :NroOs";

            try
            {
                var excluidos = DbContext.Execute(sql, pFiltro, transaction);

                // The affected count goes into the message. For example, 1 gives "1 registro(s)
                // excluído(s) com sucesso".
                if (excluidos > 0)
                    return $"{excluidos} registro(s) excluído(s) com sucesso";

                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                // Wrapped without an explicit status code, unlike the update path.
                throw new BeltaroException("Erro ao excluir registro na tabela 'OFI_PECA_DEFEITUOSA'." + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Whether the stock item is already recorded under the SG number in the dealer.
        /// </summary>
        public bool ExisteRegistroOfiPecaDefeituosa(ExisteRegistroOfiPecaDefeituosaRequestModel pFiltro, IDbTransaction transaction = null)
        {
            // CONTATO is not filtered, so a part recorded under any contact with the same SG
            // number and stock item counts as existing.
            var sql = @"SELECT COUNT(*)
                          FROM OFI_PECA_DEFEITUOSA
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND NRO_SG = :NroSg
                           AND ITEM_ESTOQUE = :ItemEstoque";

            // COUNT(*) always yields a number, so no matching row gives 0 and the method returns
            // false.
            return DbContext.ExecuteScalar<int>(sql, pFiltro, transaction) > 0;
        }

        /// <summary>
        /// The defective parts of an OS with their stock item data (weights and prices), by SG
        /// number. Without an OS number the parts are searched by SG number alone.
        /// </summary>
        public List<ObterConPecaDefPorOSResponseModel> ObterConPecaDefPorOS(ObterConPecaDefPorOSRequestModel pFiltro, IDbTransaction transaction = null)
        {
            // This is an implicit inner join, so a part whose ITEM_ESTOQUE has no PEC_ITEM_ESTOQUE
            // row in the same company is left out of the result.
            var sql = @"SELECT OPD.ITEM_ESTOQUE ItemEstoque,
                               PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                               PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                               OPD.QUANTIDADE Quantidade,
                               OPD.PRC_UNITARIO PrcUnitario,
                               OPD.DTA_VENDA DtaVenda,
                               OPD.DTA_CERTIFICADO_GAR DtaCertificadoGar,
                               OPD.NRO_SG NroSg,
                               OPD.SITUACAO Situacao,
                               OPD.SITUACAO_ENVIO SituacaoEnvio,
                               PIE.PESO_ITEM PesoItem,
                               PIE.PESO_EMBALAGEM PesoEmbalagem,
                               OPD.CONTATO_NOTA_REC NotaRec,
                               OPD.CONTATO_NOTA_REM NotaRem,
                               OPD.CONTATO Contato,
                               PIE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
                               PIE.PRECO_GARANTIA PrecoGarantia,
                               PIE.PRECO_A_VISTA PrecoAVista,
                               OPD.CODIGO_TRIBUTACAO CodigoTributacao
                          FROM OFI_PECA_DEFEITUOSA OPD,
                               PEC_ITEM_ESTOQUE PIE
                         WHERE OPD.EMPRESA = :Empresa
                           AND OPD.REVENDA = :Revenda
                           AND PIE.EMPRESA = OPD.EMPRESA
                           AND PIE.ITEM_ESTOQUE = OPD.ITEM_ESTOQUE";

            // GetValueOrDefault turns null into 0, so a null, zero or negative OS falls back to
            // the SG filter. Example: NroOs = 0 lists every part under the given NroSg, across all
            // OSs.
            if (pFiltro.NroOs.GetValueOrDefault() > 0)
                sql += " AND OPD.NRO_OS = :NroOs";
            else
                sql += " AND OPD.NRO_SG = :NroSg";

            // Ordering by SG first keeps each SG's parts together, sorted by public item code.
            sql += " ORDER BY OPD.NRO_SG, PIE.ITEM_ESTOQUE_PUB";

            return DbContext.ObterLista<ObterConPecaDefPorOSResponseModel>(sql, pFiltro, transaction);
        }

        /// <summary>
        /// Deletes an imported part (situation 1) before the OS is imported again.
        /// </summary>
        public string ExcluiRegistroImportaOSOfiPecaDefeituosa(ExcluiRegistroImportaOSOfiPecaDefeituosa pFiltro, IDbTransaction transaction = null)
        {
            // The SITUACAO = '1' condition keeps parts that are past import, such as those whose
            // receipt invoice was issued ('3'), from being removed by a re-import.
            var sql = @"DELETE FROM OFI_PECA_DEFEITUOSA
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND CONTATO = :Contato
                           AND NRO_SG = :NroSg
                           AND ITEM_ESTOQUE = :ItemEstoque
                           AND SITUACAO = '1'";

            // No try/catch here, so a database error reaches the caller unwrapped.
            var excluidos = DbContext.Execute(sql, pFiltro, transaction);

            if (excluidos > 0)
                return $"{excluidos} registro(s) excluído(s) com sucesso";

            return "Nenhum registro foi excluído.";
        }

        /// <summary>
        /// The SG number under which the contact's stock item was recorded; null when there is none.
        /// </summary>
        public string ObterNroSg(ObterNroSgRequestModel pFiltro, IDbTransaction transaction = null)
        {
            // MAX always returns one row, which is NULL when nothing matches. If the item was
            // recorded under several SGs for the contact, only the greatest value is returned.
            var sql = @"SELECT MAX(NRO_SG)
                          FROM OFI_PECA_DEFEITUOSA
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND CONTATO = :Contato
                           AND ITEM_ESTOQUE = :ItemEstoque";

            return DbContext.ExecuteScalar<string>(sql, pFiltro, transaction);
        }

        /// <summary>
        /// The items of the OS and SG with the stock item's fiscal data, for the receipt invoice.
        /// </summary>
        public List<ObterDadosNotaFiscalOfiPecaDefeituosaResponseModel> ObterDadosNotaFiscalOfiPecaDefeituosa(ObterDadosNotaFiscalOfiPecaDefeituosaRequestModel pFiltro, IDbTransaction transaction = null)
        {
            // Both OS and SG must match, so the result covers one SG of one OS. Parts without a
            // PEC_ITEM_ESTOQUE row are dropped by the join.
            var sql = @"SELECT OPD.QUANTIDADE Quantidade,
                               OPD.PRC_UNITARIO PrcUnitario,
                               PIE.CODIGO_TRIBUTACAO_E CodigoTributacaoE,
                               PIE.POSICAO_FISCAL PosicaoFiscal,
                               PIE.UNIDADE_MEDIDA UnidadeMedida,
                               PIE.COD_EAN_GTIN CodEanGtin,
                               PIE.COD_EAN_TRIB_GTIN CodEanTribGtin,
                               OPD.ITEM_ESTOQUE ItemEstoque,
                               PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                               PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                               OPD.CONTATO Contato,
                               OPD.NRO_SG NroSg
                          FROM OFI_PECA_DEFEITUOSA OPD,
                               PEC_ITEM_ESTOQUE PIE
                         WHERE OPD.EMPRESA = :Empresa
                           AND OPD.REVENDA = :Revenda
                           AND OPD.NRO_OS = :NroOs
                           AND OPD.NRO_SG = :NroSg
                           AND PIE.EMPRESA = OPD.EMPRESA
                           AND PIE.ITEM_ESTOQUE = OPD.ITEM_ESTOQUE
                         ORDER BY PIE.ITEM_ESTOQUE_PUB";

            return DbContext.ObterLista<ObterDadosNotaFiscalOfiPecaDefeituosaResponseModel>(sql, pFiltro, transaction);
        }

        /// <summary>
        /// Marks the parts of the OS and SG as received (situation 3) under the receipt invoice's
        /// contact, with the warranty certificate date.
        /// </summary>
        public void AlteraStatusEmissaoNFRecOfiPecaDefeituosa(AlteraStatusOfiPecaDefeituosaRequestModel pFiltro, IDbTransaction transaction = null)
        {
            // Every part of the OS/SG pair is set to '3', whatever its current SITUACAO. Here
            // :Contato is the invoice contact written into CONTATO_NOTA_REC, not a filter.
            var sql = @"UPDATE OFI_PECA_DEFEITUOSA
                           SET SITUACAO = '3',
                               CONTATO_NOTA_REC = :Contato,
                               DTA_CERTIFICADO_GAR = :DtaCertificadoGar
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND NRO_OS = :NroOs
                           AND NRO_SG = :NroSg";

            // The affected-row count is discarded, so an OS/SG pair with no parts passes silently.
            DbContext.Execute(sql, pFiltro, transaction);
        }

        /// <summary>
        /// SGs of the company / branch whose parts were received (situation 3) and are not yet sent
        /// back (SITUACAO_ENVIO 1), the ones the RENNOTIA remittance takes; Selecionados holds the SG
        /// numbers already chosen, separated by ",".
        /// </summary>
        public SelRegistro SelRegistroRetornaPecasDefeituosasRENNOTIA(SelRegistroRetornaPecasDefeituosasRennotiaModel pFiltro)
        {
            // DISTINCT collapses all parts of one SG/OS pair into a single selectable row, ordered
            // by OS and then SG.
            var sql = @"SELECT DISTINCT OPD.NRO_SG, OPD.NRO_OS
                          FROM OFI_PECA_DEFEITUOSA OPD
                         WHERE OPD.EMPRESA = :Empresa
                           AND OPD.REVENDA = :Revenda
                           AND OPD.SITUACAO = 3
                           AND OPD.SITUACAO_ENVIO = 1
                         ORDER BY OPD.NRO_OS, OPD.NRO_SG";

            // The key is the "Nro. SG" column, read as a string, and several rows may be chosen.
            // Only Empresa and Revenda are bound as query parameters. SGs already in
            // pFiltro.Selecionados preset the selection.
            SelRegistro selRegistro = new SelRegistro
            {
                fChaveTipoString = true,
                fCampoChave = "Nro. SG",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = sql,
                fCampoDescricao = "Nro. SG",
                Colunas = new string[] { "Nro. SG", "Nro. OS" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados,
                Parameters = new { pFiltro.Empresa, pFiltro.Revenda }
            };
            // execute runs the query and fills the selector before the same object is returned.
            selRegistro.execute();
            return selRegistro;
        }
    }
}
