/*
 * Builds the parts-separation PDF for one service order. GeraRelatorio creates a fresh typed
 * dataset, PopulaDataSet fills it, and RelatoriosModulo renders it by report name. To fill it,
 * PopulaDataSet first reads a dealer parameter that decides whether lots are used. It then loads
 * the order's header data (budget, prism, customer, contact) and queries the parts tied to that
 * order. When lots are not used it also queries the parts requested for the same contact with
 * situation 4. The header row and both lists go into three dataset tables; the DataSet field
 * carries them from PopulaDataSet to the render call.
 */
using AspNetCore.Reporting;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Oficina.Modulo
{
    public class RelatorioSeparacaoPecasModulo : BaseModulo
    {
        /// <summary>
        /// Report name passed to RelatoriosModulo.GeraRelatorio together with the dataset whose
        /// tables it reads.
        /// </summary>
        private const string NOME_RELATORIO = "RelatorioSeparacaoPecas";
        
        /// <summary>
        /// Replaced on every GeraRelatorio call before PopulaDataSet writes into it; PopulaDataSet
        /// only adds rows and never reads it back.
        /// </summary>
        private RelSeparacaoPecasDS DataSet;

        public RelatorioSeparacaoPecasModulo() : this(null)
        {

        }

        public RelatorioSeparacaoPecasModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {

        }

        public byte[] GeraRelatorio(int empresa, int revenda, int nroOs)
        {
            // A new dataset per call keeps rows from an earlier report built by this instance out
            // of the new one.
            DataSet = new RelSeparacaoPecasDS();

            // Must run before rendering; it throws BeltaroException when the order has no header
            // row, and then no PDF is produced.
            PopulaDataSet(empresa, revenda, nroOs);

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, false, RenderType.Pdf);
        }

        private void PopulaDataSet(int empresa, int revenda, int nroOs)
        {
            #region Valores Default
            // Selects which parts query is built below; with "N" the parts come from the
            // OFI_PECA_OS rows of this order, and the purchase-parts query always filters by
            // budget.
            string separar_pecas_bkp = "N";
            #endregion

            DadosIniciaisRelatorioSeparacaoPecasModel DadosIniciais = new DadosIniciaisRelatorioSeparacaoPecasModel();
            var ListaCondPecasOs = new List<ConPecasOsModel>();
            // Stays empty when the dealer uses lots, so the ConPecaCompra table then receives no
            // rows.
            var ListaCondPecasCompra = new List<ComPecasCompraModel>();

            //-------------------------------------------------------------------------------------------------------
            string sql = @"select UTILIZA_WCD UtilizaWcd
                               from LANRERIA_PARAMETRO
                               where EMPRESA = :empresa
                                 and REVENDA = :revenda";

            // Reads the UTILIZA_WCD flag for this company and dealer; a null or empty value counts
            // as not using lots.
            var utilizaWcd = DbContext.Obter<string>(sql, new { empresa, revenda });

            bool UtilizaLote = false;

            // Only the exact value "S" turns lots on; "s", "N" or any other text leaves
            // UtilizaLote false.
            if (!string.IsNullOrEmpty(utilizaWcd) && utilizaWcd == "S")
            {
                UtilizaLote = true;
            }
            else
            {
                UtilizaLote = false;
            }
            //-------------------------------------------------------------------------------------------------------

            sql = @"Select ORC.NRO_ORCAMENTO Orcamento,
                        	   OS.NRO_OS NroOs,
                        	   OS.NRO_PRISMA NroPrisma, 
                        	   OS.COR_PRISMA CorPrisma,
                        	   CLI.CLIENTE CodCliente, 
                        	   CLI.NOME NomeCliente,
                        	   OS.CONTATO Contato
                        from OFI_ORDEM_SERVICO OS, OFI_ORCAMENTO ORC, FAT_CLIENTE CLI , CAC_CONTATO CON
                        where OS.EMPRESA = :empresa
                          and OS.REVENDA = :revenda
                          and OS.NRO_OS = :nroOs
                          and ORC.EMPRESA = OS.EMPRESA
                          and ORC.REVENDA = OS.REVENDA
                          and ORC.CONTATO = OS.CONTATO
                          and CON.EMPRESA = ORC.EMPRESA
                          and CON.REVENDA = ORC.REVENDA
                          and CON.CONTATO = ORC.CONTATO
                          and CLI.CLIENTE = CON.CLIENTE";

            UsuariosModulo NomeUserName = new UsuariosModulo();

            // The header query chains the order to its customer through the contact: OS to ORC by
            // CONTATO, ORC to CAC_CONTATO, then CAC_CONTATO to FAT_CLIENTE. All joins are inner,
            // so if any link is missing no row comes back.
            DadosIniciais = DbContext.Obter<DadosIniciaisRelatorioSeparacaoPecasModel>(sql, new { empresa, revenda, nroOs });

            // Without a header row there is no contact or budget to filter by, so the method stops
            // here before any parts query runs.
            if (DadosIniciais == null)
                throw new BeltaroException("Não existe orçamento para esta O.S.");

            // The company and trade names come from GerRevendaModulo, not from the header query,
            // and are set on the header row that becomes the single DadosIniciais record.
            DadosIniciais.RazaoSocial = new GerRevendaModulo().RetornaRazaoSocial(empresa, revenda);
            DadosIniciais.NomeFantasia = new GerRevendaModulo().RetornaNomeFantasia(empresa, revenda);

            // Contact and budget are copied out because the parts queries bind them as :contato
            // and :nroOrcamento.
            long? ContatoOficina = DadosIniciais.Contato;
            int? NrOrcamento = DadosIniciais.Orcamento;

            //Preenchimento do campo UserName com o nome do usuario
            var dtUserName = new DataSet();
            dtUserName = NomeUserName.ObterUsuarioNome();
            // Takes NOME from the first row of the first table, so ObterUsuarioNome must return at
            // least one row or the indexing throws.
            DadosIniciais.UserName = dtUserName.Tables[0].Rows[0]["NOME"].ToString();

            // With the default "N" the parts are the OFI_PECA_OS rows of this order, narrowed to
            // the budget when one is known.
            if (separar_pecas_bkp == "N")
            {
                // The location column joins zone, street, shelf unit, shelf and number with ' - ',
                // using the concatenation syntax of the configured database. The left join keeps
                // parts that have no location row, while the inner join on PEC_ITEM_ESTOQUE drops
                // parts that have no stock item.
                sql = $@"Select { CNPUtils.SQLConcatCampos(ConexaoDat.BancoDados, "IR.LOCACAO_ZONA", "' - '", "IR.LOCACAO_RUA", "' - '", "IR.LOCACAO_ESTANTE", "' - '", "IR.LOCACAO_PRATELEIRA", "' - '", "IR.LOCACAO_NUMERO") } Locacao,
                                   POS.QUANTIDADE Quantidade,
                                   IE.ITEM_ESTOQUE_PUB CodItem,
                                   IE.DES_ITEM_ESTOQUE DescItem,
                                   POS.CONTATO Contato
                                   from OFI_PECA_OS POS 
                                   left outer join PEC_ITEM_REVENDA IR on(IR.EMPRESA = POS.EMPRESA and IR.REVENDA = POS.REVENDA and IR.ITEM_ESTOQUE = POS.ITEM_ESTOQUE) 
                                   left outer join OFI_SOLICITACAO OSL on(OSL.EMPRESA = POS.EMPRESA and OSL.REVENDA = POS.REVENDA and OSL.CONTATO = POS.CONTATO and OSL.NRO_SOLICITACAO = 
                                             POS.NRO_SOLICITACAO) 
                                   inner join PEC_ITEM_ESTOQUE IE on (IE.EMPRESA = POS.EMPRESA and IE.ITEM_ESTOQUE = POS.ITEM_ESTOQUE) 
                                   where POS.EMPRESA = :empresa and 
                                         POS.REVENDA = :revenda and 
                                         POS.NRO_OS = :nroOs ";
                                       
                //se for revenda buscar pelo orçamento
                if (NrOrcamento.HasValue && NrOrcamento > 0)
                    sql = sql + "and OSL.NRO_ORCAMENTO = :nroOrcamento";
            }
            else
            {
                //se for varejo buscar conforme o que foi passado na requisição
                if (nroOs > 0)
                {
                    sql = $@"Select { CNPUtils.SQLConcatCampos(ConexaoDat.BancoDados, "IR.LOCACAO_ZONA", "' - '", "IR.LOCACAO_RUA", "' - '", "IR.LOCACAO_ESTANTE", "' - '", "IR.LOCACAO_PRATELEIRA", "' - '", "IR.LOCACAO_NUMERO") } Locacao,
                               POS.QUANTIDADE Quantidade,
                               IE.ITEM_ESTOQUE_PUB CodItem,
                               IE.DES_ITEM_ESTOQUE DescItem,
                               POS.CONTATO Contato
                               from OFI_PECA_OS POS 
                               left outer join PEC_ITEM_REVENDA IR on(IR.EMPRESA = POS.EMPRESA and IR.REVENDA = POS.REVENDA and IR.ITEM_ESTOQUE = POS.ITEM_ESTOQUE) 
                               left outer join OFI_SOLICITACAO OSL on(OSL.EMPRESA = POS.EMPRESA and OSL.REVENDA = POS.REVENDA and OSL.CONTATO = POS.CONTATO and OSL.NRO_SOLICITACAO =
                                       POS.NRO_SOLICITACAO) 
                               inner join PEC_ITEM_ESTOQUE IE on (IE.EMPRESA = POS.EMPRESA and IE.ITEM_ESTOQUE = POS.ITEM_ESTOQUE) 
                               where POS.EMPRESA = :empresa and 
                                     POS.REVENDA = :revenda and 
                                     POS.NRO_OS = :nroOs ";
                                    
                    //se for revenda buscar pelo orçamento
                    if (NrOrcamento.HasValue && NrOrcamento > 0)
                        sql = sql + "and OSL.NRO_ORCAMENTO = :nroOrcamento";
                }
                else
                {
                    sql = $@"Select { CNPUtils.SQLConcatCampos(ConexaoDat.BancoDados, "IR.LOCACAO_ZONA", "' - '", "IR.LOCACAO_RUA", "' - '", "IR.LOCACAO_ESTANTE", "' - '", "IR.LOCACAO_PRATELEIRA", "' - '", "IR.LOCACAO_NUMERO") } Locacao,                                  
                         	           OPS.QUANTIDADE Quantidade,
                         	           IE.DES_ITEM_ESTOQUE DescItem, 
                         	           IE.ITEM_ESTOQUE_PUB CodItem,
                         	           OPS.CONTATO Contato
                                from OFI_PECA_SOLICITADA OPS                                                               
                                left outer join PEC_ITEM_REVENDA IR on (IR.EMPRESA = OPS.EMPRESA                   
                                                                    and IR.REVENDA = OPS.REVENDA                   
                                                                    and IR.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)        
                                left outer join OFI_SOLICITACAO OSL on (OSL.EMPRESA = OPS.EMPRESA                  
                                                                    and OSL.REVENDA = OPS.REVENDA                  
                                                                    and OSL.CONTATO = OPS.CONTATO                  
                                                                    and OSL.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO) 
                                inner join PEC_ITEM_ESTOQUE IE on (IE.EMPRESA = OPS.EMPRESA                        
                                                               and IE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)             
                                where OPS.EMPRESA = :empresa
                                  and OPS.REVENDA = :revenda
                                  and OPS.CONTATO  = :contato ";

                    if (DadosIniciais.Orcamento.HasValue && DadosIniciais.Orcamento > 0)
                        sql = sql + "and OSL.NRO_ORCAMENTO = :nroOrcamento";

                    if (UtilizaLote)
                        sql = sql + " and OPS.SITUACAO in (1, 2, 9)";
                }
            }

            //--------------------------------------------------------------------------
            foreach (var item in DbContext.ObterLista<ConPecasOsModel>(sql, new { empresa, revenda, nroOs, nroOrcamento = NrOrcamento, contato = ContatoOficina }))
            {
                // Every row of the parts query is copied in the order returned. The parameter
                // object carries empresa, revenda, nroOs, budget and contact whichever query was
                // built.
                ListaCondPecasOs.Add(item);
            }

            // Requested parts waiting for purchase are listed only when lots are off.
            if(UtilizaLote == false)
            {
                // Selects the parts requested for the order's contact with SITUACAO = 4. The inner
                // join on OFI_SOLICITACAO drops parts that have no matching request, and the inner
                // join on PEC_ITEM_ESTOQUE drops those without a stock item.
                sql = $@"Select { CNPUtils.SQLConcatCampos(ConexaoDat.BancoDados, "IR.LOCACAO_ZONA", "' - '", "IR.LOCACAO_RUA", "' - '", "IR.LOCACAO_ESTANTE", "' - '", "IR.LOCACAO_PRATELEIRA", "' - '", "IR.LOCACAO_NUMERO") } Locacao,
                            	    PS.QUANTIDADE Quantidade,
                            	    IE.ITEM_ESTOQUE_PUB CodItem,
                            	    IE.DES_ITEM_ESTOQUE DescItem  
                             from OFI_PECA_SOLICITADA PS 
                             left outer join PEC_ITEM_REVENDA IR on(IR.EMPRESA = PS.EMPRESA and IR.REVENDA = PS.REVENDA and IR.ITEM_ESTOQUE = PS.ITEM_ESTOQUE) 
                             inner join PEC_ITEM_ESTOQUE IE on(IE.EMPRESA = PS.EMPRESA and IE.ITEM_ESTOQUE = PS.ITEM_ESTOQUE) 
                             inner join OFI_SOLICITACAO OSL on (OSL.EMPRESA = PS.EMPRESA and OSL.REVENDA = PS.REVENDA and OSL.CONTATO = PS.CONTATO and OSL.NRO_SOLICITACAO = PS.NRO_SOLICITACAO)";

                if (separar_pecas_bkp == "N")
                {
                    // Appended before the WHERE, so the budget filter becomes part of the
                    // OFI_SOLICITACAO join condition rather than the WHERE clause.
                    sql = sql + " and OSL.NRO_ORCAMENTO = :nroOrcamento";
                }
                else
                {
                    if (NrOrcamento.HasValue && NrOrcamento > 0)
                        sql = sql + " and OSL.NRO_ORCAMENTO = :nroOrcamento";
                }

                // The WHERE goes last because the text built so far ends inside the last join's ON
                // clause.
                sql = sql + @" where PS.EMPRESA = :empresa and 
                                    PS.REVENDA = :revenda and
                                    PS.CONTATO = :contato and
                                    PS.SITUACAO = 4";

                // Binds contato to the header's contact rather than to nroOs, so every situation-4
                // part requested for that contact and budget is included.
                foreach (var item in DbContext.ObterLista<ComPecasCompraModel>(sql, new { empresa, revenda, contato = ContatoOficina, nroOrcamento = NrOrcamento }))
                {
                    ListaCondPecasCompra.Add(item);
                }
            }

            // The header goes in as one row and the lists go in as arrays; an empty list yields an
            // empty table instead of an error.
            GerenciadorDataSet.Insere(DataSet.DadosIniciais, DadosIniciais);
            GerenciadorDataSet.Insere(DataSet.ConPecaOs, ListaCondPecasOs.ToArray());
            GerenciadorDataSet.Insere(DataSet.ConPecaCompra, ListaCondPecasCompra.ToArray());
        }
    }
}
