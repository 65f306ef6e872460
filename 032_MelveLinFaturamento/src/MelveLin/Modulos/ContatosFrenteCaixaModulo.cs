/*
 * Reads and changes FAT_FRENTE_CAIXA rows, each tying a CONTATO of an EMPRESA and REVENDA to a
 * CAIXA, with an ORIGEM, a SITUACAO, a TIPO_OS and an ID_SESSAO_USUARIO. PostContatos lists these
 * rows by joining each origin kind to the tables that hold its client and seller, and
 * ObterInputsFrenteCaixaContato reuses that listing for one contact. The listing, GetSituacao and
 * GetCaixa build SQL text with the values spliced in, while the writes bind colon parameters
 * through DbContext. InsereFrenteCaixa can first call BuscaContatoFrenteCaixa to refuse a second
 * row for the same contact. GetSituacao keeps its query result in a field of the instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Modulos
{
    public class ContatosFrenteCaixaModulo: BaseModulo
    {
        /// <summary>
        /// Helper used only by GetCaixa.
        /// </summary>
        MelveLin.Geral.FuncoesGerais funcoes = new FuncoesGerais();
        /// <summary>
        /// Holds the last result read by GetSituacao, and each call replaces it.
        /// </summary>
        private DataSet dataSet = new System.Data.DataSet();

        /// <summary>
        /// Lists the tills of one EMPRESA and REVENDA. It passes the columns CAIXA and DES_CAIXA,
        /// the table FIN_CAIXA and a filter built from the two integers, for example "EMPRESA =1
        /// and REVENDA =2", to BuscaParametros.
        /// </summary>
        public DataSet GetCaixa(int Empresa, int Revenda)
        {
            return funcoes.BuscaParametros(new string[]{
                        "CAIXA", "DES_CAIXA"
                    }, "FIN_CAIXA", new string[] {
                        "EMPRESA =" + Empresa.ToString() + " and REVENDA =" + Revenda.ToString()
                    });
        }

        /// <summary>
        /// Lists queued contacts of one EMPRESA and REVENDA as the union of five queries, one per
        /// origin kind. The optional situacao, contato and caixa filters are built once and
        /// appended to every branch.
        /// </summary>
        public List<ResultadoCaixa> PostContatos(FrenteCaixa fCaixa)
        {
            // A situacao of null or "T" adds no filter, so "T" lists every situation. Any other
            // value is quoted with its single quotes doubled, for example "A" gives: and
            // FCX.SITUACAO = 'A'.
            string sit = (fCaixa.situacao != "T" && fCaixa.situacao != null) ? "and FCX.SITUACAO = '" + fCaixa.situacao.Replace("'", "''") + "'" : "";

            // A null contato or caixa leaves its filter out. Otherwise the number is written
            // straight into the text, for example contato 123 gives: and FCX.CONTATO = 123.
            string numeroContato = (fCaixa.contato != null) ? $"and FCX.CONTATO = {fCaixa.contato}" : "";

            string Caixa = (fCaixa.caixa != null) ? $"and FCX.CAIXA = {fCaixa.caixa}" : "";

            // Origin P takes numeroOS as 0 and the seller via OFI_ATENDIMENTO.VENDEDOR. O, F and S
            // also need an OFI_ORDEM_SERVICO row for the contact. L and A look the seller up by
            // USUARIO. V takes the seller from VEI_PROPOSTA, and V rows with TIPO_OPERACAO E are
            // read again through OFI_ATENDIMENTO by USUARIO. All joins are inner, so a contact
            // lacking the joined row is left out. UNION drops identical rows, so several service
            // orders of one contact yield one row, since no ORD column is selected.
            string sql = $@"select FCX.CAIXA as caixa,
                           CAC.DTA_CONTATO as dataContato,
                           FCX.CONTATO as contato,
                           FCX.ORIGEM as origem,
                           FCX.TIPO_OS as tipoOS,
                           CLI.NOME as cliNome,
                           FCX.SITUACAO as situacao,
                           0 as numeroOS,
                           (SELECT NOME
                              FROM FAT_VENDEDOR
                             WHERE EMPRESA = OFI.EMPRESA
                               AND REVENDA = OFI.REVENDA
                               AND VENDEDOR = OFI.VENDEDOR) as venNome,
                            FCX.ID_SESSAO_USUARIO as idSessaoUsuario
                      from CAC_CONTATO      CAC,
                           OFI_ATENDIMENTO  OFI,
                           FAT_CLIENTE      CLI,
                           FAT_FRENTE_CAIXA FCX
                     where FCX.EMPRESA = CAC.EMPRESA
                       and FCX.REVENDA = CAC.REVENDA
                       and FCX.CONTATO = CAC.CONTATO
                       and CAC.EMPRESA = OFI.EMPRESA
                       and CAC.REVENDA = OFI.REVENDA
                       and CAC.CONTATO = OFI.CONTATO
                       and CAC.CLIENTE = CLI.CLIENTE
                       and FCX.EMPRESA = {fCaixa.empresa}
                       and FCX.REVENDA = {fCaixa.revenda}
                       {sit}
                       {numeroContato}
                       {Caixa}
                       and FCX.ORIGEM = 'P'
                    UNION
                    select FCX.CAIXA as caixa,
                           CAC.DTA_CONTATO as dataContato,
                           FCX.CONTATO as contato,
                           FCX.ORIGEM as origem,
                           FCX.TIPO_OS as tipoOS,
                           CLI.NOME as cliNome,
                           FCX.SITUACAO as situacao,
                           CAC.NRO_OS as numeroOS,
                           (SELECT NOME
                              FROM FAT_VENDEDOR
                             WHERE EMPRESA = OFI.EMPRESA
                               AND REVENDA = OFI.REVENDA
                               AND VENDEDOR = OFI.VENDEDOR) as venNome,
                            FCX.ID_SESSAO_USUARIO as idSessaoUsuario
                      from CAC_CONTATO       CAC,
                           OFI_ATENDIMENTO   OFI,
                           OFI_ORDEM_SERVICO ORD,
                           FAT_CLIENTE       CLI,
                           FAT_FRENTE_CAIXA  FCX
                     where FCX.EMPRESA = CAC.EMPRESA
                       and FCX.REVENDA = CAC.REVENDA
                       and FCX.CONTATO = CAC.CONTATO
                       and CAC.EMPRESA = OFI.EMPRESA
                       and CAC.REVENDA = OFI.REVENDA
                       and CAC.CONTATO = OFI.CONTATO
                       and CAC.CLIENTE = CLI.CLIENTE
                       and CAC.EMPRESA = ORD.EMPRESA
                       and CAC.REVENDA = ORD.REVENDA
                       and CAC.CONTATO = ORD.CONTATO
                       and FCX.EMPRESA = {fCaixa.empresa}
                       and FCX.REVENDA = {fCaixa.revenda}
                       {sit}
                       {numeroContato}
                       {Caixa}
                       and FCX.ORIGEM in ('O', 'F', 'S')
                    UNION
                    select FCX.CAIXA as caixa,
                           CAC.DTA_CONTATO as dataContato,
                           FCX.CONTATO as contato,
                           FCX.ORIGEM as origem,
                           FCX.TIPO_OS as tipoOS,
                           CLI.NOME as cliNome,
                           FCX.SITUACAO as situacao,
                           CAC.NRO_OS as numeroOS,
                           (SELECT NOME
                              FROM FAT_VENDEDOR
                             WHERE EMPRESA = OFI.EMPRESA
                               AND REVENDA = OFI.REVENDA
                               AND USUARIO = OFI.USUARIO) as venNome,
                            FCX.ID_SESSAO_USUARIO as idSessaoUsuario
                      from CAC_CONTATO      CAC,
                           OFI_ATENDIMENTO  OFI,
                           FAT_CLIENTE      CLI,
                           FAT_FRENTE_CAIXA FCX
                     where FCX.EMPRESA = CAC.EMPRESA
                       and FCX.REVENDA = CAC.REVENDA
                       and FCX.CONTATO = CAC.CONTATO
                       and CAC.EMPRESA = OFI.EMPRESA
                       and CAC.REVENDA = OFI.REVENDA
                       and CAC.CONTATO = OFI.CONTATO
                       and CAC.CLIENTE = CLI.CLIENTE
                       and FCX.EMPRESA = {fCaixa.empresa}
                       and FCX.REVENDA = {fCaixa.revenda}
                       {sit}
                       {numeroContato}
                       {Caixa}
                       and FCX.ORIGEM in ('L', 'A')
                    UNION
                    select FCX.CAIXA as caixa,
                           CAC.DTA_CONTATO as dataContato,
                           FCX.CONTATO as contato,
                           FCX.ORIGEM as origem,
                           FCX.TIPO_OS as tipoOS,
                           CLI.NOME as cliNome,
                           FCX.SITUACAO as situacao,
                           CAC.NRO_OS as numeroOS,
                           (SELECT NOME
                              FROM FAT_VENDEDOR
                             WHERE EMPRESA = PRO.EMPRESA
                               AND REVENDA = PRO.REVENDA
                               AND VENDEDOR = PRO.VENDEDOR) as venNome,
                            FCX.ID_SESSAO_USUARIO as idSessaoUsuario
                      from CAC_CONTATO      CAC,
                           FAT_FRENTE_CAIXA FCX,
                           FAT_CLIENTE      CLI,
                           VEI_PROPOSTA     PRO
                     where FCX.EMPRESA = CAC.EMPRESA
                       and FCX.REVENDA = CAC.REVENDA
                       and FCX.CONTATO = CAC.CONTATO
                       and CAC.CLIENTE = CLI.CLIENTE
                       and CAC.EMPRESA = PRO.EMPRESA
                       and CAC.REVENDA = PRO.REVENDA
                       and CAC.CONTATO = PRO.CONTATO
                       and FCX.EMPRESA = {fCaixa.empresa}
                       and FCX.REVENDA = {fCaixa.revenda}
                       {sit}
                       {numeroContato}
                       {Caixa}
                       and FCX.ORIGEM = 'V'
                    UNION
                    select  FCX.CAIXA as caixa,
                           CAC.DTA_CONTATO as dataContato,
                           FCX.CONTATO as contato,
                           FCX.ORIGEM as origem,
                           FCX.TIPO_OS as tipoOS,
                           CLI.NOME as cliNome,
                           FCX.SITUACAO as situacao,
                           CAC.NRO_OS as numeroOS,
                           (SELECT NOME
                              FROM FAT_VENDEDOR
                             WHERE EMPRESA = OFI.EMPRESA
                               AND REVENDA = OFI.REVENDA
                               AND USUARIO = OFI.USUARIO) as venNome,
                            FCX.ID_SESSAO_USUARIO as idSessaoUsuario
                      from CAC_CONTATO      CAC,
                           OFI_ATENDIMENTO  OFI,
                           FAT_CLIENTE      CLI,
                           FAT_FRENTE_CAIXA FCX
                     where FCX.EMPRESA = CAC.EMPRESA
                       and FCX.REVENDA = CAC.REVENDA
                       and FCX.CONTATO = CAC.CONTATO
                       and CAC.EMPRESA = OFI.EMPRESA
                       and CAC.REVENDA = OFI.REVENDA
                       and CAC.CONTATO = OFI.CONTATO
                       and CAC.CLIENTE = CLI.CLIENTE
                       and FCX.EMPRESA = {fCaixa.empresa}
                       and FCX.REVENDA = {fCaixa.revenda}
                       {sit}
                       {numeroContato}
                       {Caixa}  
                       and FCX.ORIGEM = 'V'
                       and FCX.TIPO_OPERACAO = 'E'";

            // The column aliases are the names the ResultadoCaixa items are filled from.
            List<ResultadoCaixa> resultado = Conexao.GetInstance().ObterLista<ResultadoCaixa>(sql);

            return resultado;
        }

        /// <summary>
        /// Returns TIPO_OS and SITUACAO of the row for one till and contact, or a Situacao with
        /// unset fields when no row matches.
        /// </summary>
        public Situacao GetSituacao(int Empresa, int Revenda, int Caixa, int Contato)
        {
            string sql = "select TIPO_OS, SITUACAO from FAT_FRENTE_CAIXA where EMPRESA =" + Empresa.ToString() + " and REVENDA = " + Revenda.ToString() + " and CAIXA = " + Caixa.ToString()
                + " and CONTATO = " + Contato.ToString();

            dataSet = Conexao.GetInstance().GetData(sql);

            Situacao situacao = new Situacao();
            // Each pass replaces situacao, so when several rows match, the last one read is
            // returned.
            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                situacao = new Situacao();
                situacao.situacao = dataSet.Tables[0].Rows[i]["SITUACAO"].ToString();
                situacao.tipoOS = dataSet.Tables[0].Rows[i]["TIPO_OS"].ToString();
            }

            return situacao;
        }

        /// <summary>
        /// Moves a contact's row from till caixa to till fCaixa.caixa. A situacao of "P" also sets
        /// SITUACAO to P and clears ID_SESSAO_USUARIO. The method always returns null.
        /// </summary>
        public string PutContatos(ContatosFrenteCaixaModels fCaixa, int caixa)
        {
            // On Oracle only, a select by contact, origin and type runs first with fCaixa as the
            // parameter source. Only whether it throws matters here: any error becomes the message
            // that the contact is locked by the Frente de Caixa, and no update runs.
            if (DbContext.IsOracle())
            {
                string sqlSelect = @"select TIPO_OS as tipoOS,
                                    SITUACAO as situacao
                                  from FAT_FRENTE_CAIXA
                                 where EMPRESA = :empresa
                                   and REVENDA = :revenda
                                   and CONTATO = :contato
                                   and ORIGEM = :origem
                                   and TIPO_OS = :tipoOS";

                try
                {
                    DbContext.ObterLista<Situacao>(sqlSelect, fCaixa);
                }
                catch
                {
                    throw new Exception("O contato está bloqueado pelo Frente de Caixa, favor fechar o frente de caixa antes " +
                            "de alterar a situação do contato.");
                }
            }
 
            // Both updates find the row by the old till passed as caixa and write fCaixa.caixa as
            // the new one. For example, caixa 1 with fCaixa.caixa 3 moves the row from till 1 to
            // till 3.
            if (fCaixa.situacao == "P")
            {
                string sql = @"update FAT_FRENTE_CAIXA set SITUACAO = 'P', ID_SESSAO_USUARIO = null, CAIXA = :CaixaNovo where EMPRESA = :Empresa and REVENDA = :Revenda
                    and CAIXA = :Caixa and CONTATO = :Contato";
                DbContext.Execute(sql, new { CaixaNovo = fCaixa.caixa, Empresa = fCaixa.empresa, Revenda = fCaixa.revenda, Contato = fCaixa.contato, Caixa = caixa });
            }
            else
            {
                string sql = @"update FAT_FRENTE_CAIXA set CAIXA = :CaixaNovo where EMPRESA = :Empresa
                    and REVENDA = :Revenda and CONTATO = :Contato and CAIXA = :Caixa";
                DbContext.Execute(sql, new { CaixaNovo = fCaixa.caixa, Empresa = fCaixa.empresa, Revenda = fCaixa.revenda, Contato = fCaixa.contato, Caixa = caixa });
            }
           
            return null;
        }

        /// <summary>
        /// Removes the contact's rows with the given origin and type in every till, since CAIXA is
        /// not in the filter, and returns nothing.
        /// </summary>
        public void Delete(int empresa, int revenda, int contato, string origem, string tipoOs)
        {
            string sql = @"delete from FAT_FRENTE_CAIXA where
                                             EMPRESA = :empresa and
                                             REVENDA = :revenda and
                                             CONTATO = :contato and
                                             ORIGEM = :origem and
                                             TIPO_OS = :tipoOs";
            DbContext.Execute(sql,new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato,
                origem = origem,
                tipoOs = tipoOs
            });
        }
        
        /// <summary>
        /// Returns CONTATO when the contact has a row in any till, and InsereFrenteCaixa treats a
        /// value above zero as a row already present.
        /// </summary>
        public long BuscaContatoFrenteCaixa(FatFrenteCaixaOldModel item)
        {
            string SQL = @"SELECT CONTATO FROM FAT_FRENTE_CAIXA WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato";
            
            return DbContext.ObterScalar<long>(SQL, item);
        }


        /// <summary>
        /// Adds one row from item. Each placeholder except :EmissaoAutomatica is bound from the
        /// item value of that name, for example :NroEndereco fills END_CLIENTE_EMISSAO_NF_PEC, so
        /// renaming a property breaks the insert.
        /// </summary>
        public void InsereFrenteCaixa(FatFrenteCaixaOldModel item, bool verificaSeExiste = false, bool emissaoAutomatica = false)
        {

            string SQL_INSERT_FRENTE_CAIXA = @"INSERT INTO FAT_FRENTE_CAIXA (EMPRESA, REVENDA, CONTATO, ORIGEM, SITUACAO, TIPO_TRANSACAO, NOTA_JA_EMITIDA, CAIXA, TIPO_OPERACAO, NRO_ORCAMENTO, TIPO_OS, TIPO_VENDA, DIMINUI_IPI_DO_TOTAL, VAL_ICMS_COMO_DESCONTO, FATOPERACAO_ORIGINAL_PT, CODIGO_NFORDEM, CALCULAR_ICMS_ST_BRUTO, NF_REFERENCIAL_NOTA, NF_REFERENCIAL_SERIE, NF_REFERENCIAL_TRANSACAO, NF_REFERENCIAL_CONTADOR, NF_AJUSTE_ESTORNO, NFE_REFERENCIAL_CHAVE_ACESSO, CODIGOS_PAGTO_IR_REINF, CODIGOS_PAGTO_PCC_REINF, SOMA_ICMS_NORMAL, ICMSDESONERADO_DESCONTADONOTA, CLIENTE_EMISSAO_NF, CLIENTE_FATURAMENTO, END_CLIENTE_EMISSAO_NF_PEC, EMISSAO_PDV)
                                                        VALUES (:Empresa, :Revenda, :Contato, :Origem, :Situacao, :TipoTransacao, :NotaJaEmitida, :Caixa, :TipoOperacao, :NumeroOrcamento, :TipoOS, :TipoVenda, :DiminuiIPIDoTotal, :ValorIcmsComoDesconto, :FatOperacaoOriginalPT, :CodigoNFOrdem, :CalcularIcmsSTBruto, :NFReferencialNota, :NotaFiscalReferencialSerie, :NotaFiscalReferencialTransacao, :NotaFiscalReferencialContador, :NotaFiscalAjusteEstorno, :NFEReferencialChaveAcesso, :CodigosPagamentoIRReinf, :CodigosPagamentoPCCReinf, :SomaIcmsNormal, :IcmsDesoneradoDescontatoNota, :ClienteEmissaoNF, :ClienteFaturamento, :NroEndereco, :EmissaoAutomatica)";

            // With verificaSeExiste, a contact that already has a row stops the insert with error
            // 2049 before anything is written.
            if (verificaSeExiste)
            {
                if (BuscaContatoFrenteCaixa(item) > 0)
                {
                    throw new MelveLin.ExceptionManager.BeltaroException("[Erro 2049] Itens já foram enviados à Frente de Caixa.", "", null, 412);
                }
            }
            
            // EMISSAO_PDV gets a literal 'S' or 'N' placed into the SQL text, so item needs no
            // value for it.
            string emissaoAutomaticaDeclaracaoString = emissaoAutomatica ? "'S'" : "'N'";
            SQL_INSERT_FRENTE_CAIXA = SQL_INSERT_FRENTE_CAIXA.Replace(":EmissaoAutomatica", emissaoAutomaticaDeclaracaoString);


            DbContext.Execute(SQL_INSERT_FRENTE_CAIXA, item);
        }

        /// <summary>
        /// Clears the session id on every row of the contact, whatever its till, origin or type.
        /// </summary>
        public void LimpaIdSessaoUsuarioFrenteCaixa(int Empresa, int Revenda, int Contato)
        {
            string SQL = @"UPDATE FAT_FRENTE_CAIXA SET ID_SESSAO_USUARIO = null WHERE EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato";

            DbContext.Execute(SQL, new { Empresa, Revenda, Contato });
        }
        /// <summary>
        /// Builds the screen inputs for one contact. The button that clears the session id is
        /// enabled only when the REVENDA controls multiple emissions and the contact's listed row
        /// holds a session id.
        /// </summary>
        public InputsFrenteCaixaContato ObterInputsFrenteCaixaContato(int empresa, int revenda, int contato)
        {
            InputsFrenteCaixaContato inputsFrenteCaixaContato = new InputsFrenteCaixaContato();
            // Only empresa, revenda and contato are set, so situacao and caixa add no filter.
            // First throws when the contact has no listed row, and when there are several rows,
            // the first one returned decides.
            var frenteCaixa = PostContatos(new FrenteCaixa() { empresa = empresa, revenda = revenda, contato = contato }).First();

            // Obtém parâmetro de multiplas emissões
            var gerRevendaModulo = new GerRevendaModulo();
            var controlaMultiEmissoes = gerRevendaModulo.ControlaMultiEmissoes(empresa, revenda);
            inputsFrenteCaixaContato.BtnLimpaIdSessaoUsuario = controlaMultiEmissoes && frenteCaixa?.idSessaoUsuario != null;

            return inputsFrenteCaixaContato;
        }


        /// <summary>
        /// Returns CONTATO when the contact has a row with ORIGEM V and TIPO_OS X, so the result
        /// tells whether such a row exists.
        /// </summary>
        public int? ObtemContatoOrigemRecebimentoVeiculos(int empresa, int revenda, long contato)
        {
            string SQL =
                @" select CONTATO from FAT_FRENTE_CAIXA
                where EMPRESA = :empresa
                  and REVENDA = :revenda
                  and CONTATO = :contato
                  and ORIGEM  = 'V'
                  and TIPO_OS = 'X' ";

            return DbContext.ObterScalar<int?>(SQL, new { empresa , revenda, contato });
        }
    }
}
