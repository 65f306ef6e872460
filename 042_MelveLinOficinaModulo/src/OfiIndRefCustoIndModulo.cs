/*
 * Maintains OFI_IND_REF_CUSTO_IND rows, which tie a TIPO_TRANSACAO and a CUSTO of an empresa and
 * revenda to the CONTA_*, HISTORICO_PADRAO_* and CALCULAR_NO_FECHAMENTO settings. A row is
 * identified by those four key columns. The list reads add DES_CUSTO from
 * OFI_CUSTO_INDUSTRIALIZACAO, while the single-row read does not. Each query method takes an
 * optional transaction that it hands to DbContext, so several calls can share one caller
 * transaction. Writes return Portuguese status text on success and raise BeltaroException on
 * failure, and SelRegistroCusto runs a selection component over the cost list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
    public class OfiIndRefCustoIndModulo : BaseModulo
    {
        public OfiIndRefCustoIndModulo() : this(null)
        {
        }

        public OfiIndRefCustoIndModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {

        }

        /// <summary>
        /// Lists every row of one empresa and revenda. The inner join matches costs on EMPRESA and
        /// CUSTO only, not REVENDA, and a row whose CUSTO has no match in
        /// OFI_CUSTO_INDUSTRIALIZACAO is left out of the result.
        /// </summary>
        public List<OfiIndRefCustoIndModel> ObterListaOfiIndRefCustoInd(int empresa,
                                                                      int revenda,
                                                                      IDbTransaction transaction = null)
        {
            var query = @" select oirci.EMPRESA Empresa,
                                   oirci.REVENDA Revenda,
                                   oirci.TIPO_TRANSACAO TipoTransacao,
                                   oirci.CUSTO Custo,
                                   oci.DES_CUSTO DesCusto,
                                   oirci.CONTA_CRE_LCTO ContaCreLcto,
                                   oirci.CONTA_DEB_LCTO ContaDebLcto,
                                   oirci.HISTORICO_PADRAO_LCTO HistoricoPadraoLcto,
                                   oirci.CONTA_CRE_FEC ContaCreFec,
                                   oirci.CONTA_DEB_FEC ContaDebFec,
                                   oirci.HISTORICO_PADRAO_FEC HistoricoPadraoFec,
                                   oirci.CALCULAR_NO_FECHAMENTO CalcularNoFechamento
                              from OFI_IND_REF_CUSTO_IND oirci inner join OFI_CUSTO_INDUSTRIALIZACAO oci on oci.EMPRESA = oirci.EMPRESA and oci.CUSTO = oirci.CUSTO
                             where oirci.EMPRESA = :empresa
                               and oirci.REVENDA = :revenda ";

            // The anonymous object's properties empresa and revenda bind to the :empresa and
            // :revenda placeholders by name.
            return DbContext.ObterLista<OfiIndRefCustoIndModel>(query, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Same join and columns as the overload above, narrowed to one TIPO_TRANSACAO; the string
        /// is compared exactly as passed.
        /// </summary>
        public List<OfiIndRefCustoIndModel> ObterListaOfiIndRefCustoInd(int empresa,
                                                                        int revenda,
                                                                        string tipoTransacao,
                                                                      IDbTransaction transaction = null)
        {
            var query = @" select oirci.EMPRESA Empresa,
                                   oirci.REVENDA Revenda,
                                   oirci.TIPO_TRANSACAO TipoTransacao,
                                   oirci.CUSTO Custo,
                                   oci.DES_CUSTO DesCusto,
                                   oirci.CONTA_CRE_LCTO ContaCreLcto,
                                   oirci.CONTA_DEB_LCTO ContaDebLcto,
                                   oirci.HISTORICO_PADRAO_LCTO HistoricoPadraoLcto,
                                   oirci.CONTA_CRE_FEC ContaCreFec,
                                   oirci.CONTA_DEB_FEC ContaDebFec,
                                   oirci.HISTORICO_PADRAO_FEC HistoricoPadraoFec,
                                   oirci.CALCULAR_NO_FECHAMENTO CalcularNoFechamento
                              from OFI_IND_REF_CUSTO_IND oirci inner join OFI_CUSTO_INDUSTRIALIZACAO oci on oci.EMPRESA = oirci.EMPRESA and oci.CUSTO = oirci.CUSTO
                             where oirci.EMPRESA = :empresa
                               and oirci.REVENDA = :revenda
                               and oirci.TIPO_TRANSACAO = :tipoTransacao ";

            // Adding tipoTransacao to the anonymous object is what supplies the extra
            // :tipoTransacao placeholder.
            return DbContext.ObterLista<OfiIndRefCustoIndModel>(query, new { empresa, revenda, tipoTransacao }, transaction);
        }

        /// <summary>
        /// Reads one row by its full four-column key, taken from the identifier's Empresa, Revenda,
        /// TipoTransacao and Custo properties. DES_CUSTO is not selected, so DesCusto is not filled
        /// on the returned model.
        /// </summary>
        public OfiIndRefCustoIndModel ObterRegistroOfiIndRefCustoInd(OfiIndRefCustoIndBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var query = @" select EMPRESA Empresa,
                                   REVENDA Revenda,
                                   TIPO_TRANSACAO TipoTransacao,
                                   CUSTO Custo,
                                   CONTA_CRE_LCTO ContaCreLcto,
                                   CONTA_DEB_LCTO ContaDebLcto,
                                   HISTORICO_PADRAO_LCTO HistoricoPadraoLcto,
                                   CONTA_CRE_FEC ContaCreFec,
                                   CONTA_DEB_FEC ContaDebFec,
                                   HISTORICO_PADRAO_FEC HistoricoPadraoFec,
                                   CALCULAR_NO_FECHAMENTO CalcularNoFechamento
                              from OFI_IND_REF_CUSTO_IND 
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and TIPO_TRANSACAO = :TipoTransacao
                               and CUSTO = :Custo ";

            return DbContext.Obter<OfiIndRefCustoIndModel>(query, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Inserts a row from registro's properties. It returns "Registro gravado com sucesso" when
        /// Execute reports at least one affected row, and otherwise "Nenhum registro foi gravado".
        /// </summary>
        public string CriaRegistroOfiIndRefCustoInd(OfiIndRefCustoIndModel registro, IDbTransaction transaction = null)
        {
            var query = @" insert into OFI_IND_REF_CUSTO_IND (EMPRESA,
                                                               REVENDA,
                                                               TIPO_TRANSACAO,
                                                               CUSTO,
                                                               CONTA_CRE_LCTO,
                                                               CONTA_DEB_LCTO,
                                                               HISTORICO_PADRAO_LCTO,
                                                               CONTA_CRE_FEC,
                                                               CONTA_DEB_FEC,
                                                               HISTORICO_PADRAO_FEC,
                                                               CALCULAR_NO_FECHAMENTO)
                                                       values (:Empresa,
                                                               :Revenda,
                                                               :TipoTransacao,
                                                               :Custo,
                                                               :ContaCreLcto,
                                                               :ContaDebLcto,
                                                               :HistoricoPadraoLcto,
                                                               :ContaCreFec,
                                                               :ContaDebFec,
                                                               :HistoricoPadraoFec,
                                                               :CalcularNoFechamento) ";

            try
            {
                if (DbContext.Execute(query, registro, transaction) > 0)
                    return "Registro gravado com sucesso";
                else
                    return "Nenhum registro foi gravado";
            }
            catch (Exception e)
            {
                // Key clashes are recognized by message text: the message is upper-cased and
                // searched for "PRIMARY KEY" or "DUPLICATE KEY", and either wording becomes the
                // short "Registro já inserido!". Any other failure is rethrown with the original
                // exception's text appended.
                if (e.Message.ToUpper().Contains("PRIMARY KEY") || e.Message.ToUpper().Contains("DUPLICATE KEY"))
                    throw new BeltaroException("Registro já inserido!", "");
                else
                    throw new BeltaroException($"Erro ao atualizar registro na tabela 'OFI_IND_REF_CUSTO_IND'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{e}", "");
            }

        }

        /// <summary>
        /// Updates a row and can change its key columns too. New values come from registro, and the
        /// row to change is found by identificadorRegistro. Both are merged into one
        /// OfiIndRefCustoIndUpdateModel that supplies the plain and the Original* placeholders.
        /// </summary>
        public string AlteraRegistroOfiIndRefCustoInd(OfiIndRefCustoIndModel registro, OfiIndRefCustoIndBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var query = @" update OFI_IND_REF_CUSTO_IND set EMPRESA = :Empresa,
                                                             REVENDA = :Revenda,
                                                             TIPO_TRANSACAO = :TipoTransacao,
                                                             CUSTO = :Custo,
                                                             CONTA_CRE_LCTO = :ContaCreLcto,
                                                             CONTA_DEB_LCTO = :ContaDebLcto,
                                                             HISTORICO_PADRAO_LCTO = :HistoricoPadraoLcto,
                                                             CONTA_CRE_FEC = :ContaCreFec,
                                                             CONTA_DEB_FEC = :ContaDebFec,
                                                             HISTORICO_PADRAO_FEC = :HistoricoPadraoFec,
                                                             CALCULAR_NO_FECHAMENTO = :CalcularNoFechamento
                                                       where EMPRESA = :OriginalEmpresa
                                                         and REVENDA = :OriginalRevenda
                                                         and TIPO_TRANSACAO = :OriginalTipoTransacao
                                                         and CUSTO = :OriginalCusto ";

            try
            {
                if (DbContext.Execute(query, new OfiIndRefCustoIndUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    return "Registro atualizado com sucesso!";
                }
                else
                {
                    // This throw sits inside the try, so the catch below receives it too, and the
                    // caller sees the general update message with this exception's text embedded.
                    throw new BeltaroException("Nenhum registro foi atualizado!");
                }
            }
            catch (Exception e)
            {
                // Every failure of the update, including a clash with an existing key, arrives as
                // this single message with the exception's full text appended.
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'OFI_IND_REF_CUSTO_IND'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{e}", "");
            }
        }

        /// <summary>
        /// Deletes by the four key values. They are wrapped in an OfiIndRefCustoIndModel only to
        /// supply the :Empresa, :Revenda, :TipoTransacao and :Custo placeholders.
        /// </summary>
        public string ExcluiRegistroOfiIndRefCustoInd(int Empresa, int Revenda, string TipoTransacao, int Custo, IDbTransaction transaction = null)
        {
            var query = @" delete from OFI_IND_REF_CUSTO_IND
                                  where EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    and TIPO_TRANSACAO = :TipoTransacao
                                    and CUSTO = :Custo ";
            try
            {
                Int32 qtdeExcluida = DbContext.Execute(query, new OfiIndRefCustoIndModel { Empresa = Empresa, Revenda = Revenda, TipoTransacao = TipoTransacao, Custo = Custo }, transaction);

                if (qtdeExcluida > 0)
                {
                    // The count is joined to the text without a space, so deleting one row returns
                    // "1Registro(s) excluído(s) com sucesso!".
                    return qtdeExcluida + "Registro(s) excluído(s) com sucesso!";
                }
                else
                {
                    // As in the update, this zero-row exception is caught just below and comes
                    // back inside the general delete message.
                    throw new BeltaroException("Nenhum registro foi excluído!");
                }
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'OFI_IND_REF_CUSTO_IND'." + e);
            }
        }

        /// <summary>
        /// Sets up a SelRegistro over the costs of one empresa, ordered by CUSTO, runs it and
        /// returns that same instance. Every setting, the query included, is assigned before
        /// execute() is called.
        /// </summary>
        public SelRegistro SelRegistroCusto(int empresa)
        {
            var selecionar = new SelRegistro();

            selecionar.fChaveTipoString = false;
            selecionar.fSeparadorCampo = ".";
            selecionar.fSeparadorRegistro = ",";
            selecionar.fCampoChave = "Código";
            // fCampoChave and fCampoDescricao use the same text as these two column captions.
            selecionar.Colunas = new[] { "Código", "Descrição" };
            // The empresa value is written into the query text, and only CUSTO and DES_CUSTO are
            // read for the two columns.
            selecionar.fCommandText = $@"   select CUSTO Custo,
                                                    DES_CUSTO DesCusto
                                               from OFI_CUSTO_INDUSTRIALIZACAO
                                              where empresa = {empresa}
                                           order by CUSTO ";
            selecionar.fIndice = 0;
            selecionar.fCampoDescricao = "Descrição";
            selecionar.fMultiplaEscolha = false;
            selecionar.execute();

            return selecionar;
        }

    }
}
