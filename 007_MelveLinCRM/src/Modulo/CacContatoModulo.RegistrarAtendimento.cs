/*
 * Registers a vehicle purchase contact (CAC_CONTATO) and, when processoSelrozo is true, builds the
 * whole sales record around it: the interest, the ficha, the follow-ups, the activities, lead
 * tracking and a reception or prospection activity. RegistrarAtendimento reads the contact type
 * and subtype from VEI_PARAMETRO and creates the contact through NovoContato. Outside the brand
 * process it then points the forwarded seller's FAT_VENDEDOR row at that contact; inside it, it
 * calls ObterClienteMarca, ObterDadosRecepcaoLead, GravarAcompanhamentoLead and
 * GravarRecepcaoProspecao in that order. The remaining public methods read or close one contact
 * keyed by empresa, revenda and contato; those taking an IDbTransaction hand it to DbContext, and
 * FinalizaContato falls back to Conexao when none is given. The returned model carries the contact
 * number and the ficha number, which stays 0 outside the brand process.
 */
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;
using System;

namespace MelveLin.CRM.Modulo
{
    public partial class CacContatoModulo : Infra.Modulos.BaseModulo, DTO.Interfaces.CRM.ICacContatoModulo
    {
        /// <summary>
        /// Creates the contact and returns its number together with the ficha number. The contact
        /// number from NovoContato is the key for every later write, so nothing after the
        /// NovoContato call runs without it. The ficha number is only filled when processoSelrozo
        /// is true. A failure after the contact is created is thrown, and the rows already written
        /// here are not undone.
        /// </summary>
        public DTO.Models.CRM.CacContatoFichaModel RegistrarAtendimento(
            DTO.Models.CRM.FiltroCacContatoModel pFiltro,
            int iDepartamento = -1,
            bool processoSelrozo = false,
            int rgAtivoPassivo = 1,
            string ProspecaoPerdida = "N",
            bool fichaAPartirDeLead = false)
        {

            string sSql;
            string sAtivoPassivo = "", sPerguntarTroca = "N";
            int iTipoRetorno;
            int iMesesAssociacaoPropostaVenda;

            string sSubTipoTrafego = "";
            double dFichaCodigo = 0;

            _ = Conexao.BancoDados();

            sPerguntarTroca = "V";
            // rgAtivoPassivo 0 gives "A". Any other value, including the default 1, gives "P".
            if (rgAtivoPassivo == 0)
            {
                sAtivoPassivo = "A";
            }
            else
            {
                sAtivoPassivo = "P";
            }

            int iFormaContato = pFiltro.formaContato;
            int iOrigemTrafego = pFiltro.origemTrafego;
            int iVendedorEncaminhado = pFiltro.vendedorEncaminhado;

            // Checked before the parameter read and before the contact is created, so the default
            // -1 or a 0 throws without writing anything.
            iDepartamento = (iDepartamento <= 0) ? throw new ArgumentException("Vendedor não associado ao usuário ativo na revenda selecionada! Para incluir novos contatos, o usuário deve estar cadastrado como vendedor.") : iDepartamento;

            // atribui o cliente no contato
            if (pFiltro.codigoLead.GetValueOrDefault(0) > 0)
                pFiltro.clienteMarca = ObterClienteMarca(pFiltro.codigoLead.Value, pFiltro.revendaLead.GetValueOrDefault(pFiltro.revenda));

            try
            {
                // Values are concatenated into the SQL, so empresa and revenda come straight from
                // the filter.
                sSql = " select TIPO_CONTATO, " +
                        "        SUB_TIPO_CONTATO" +
                        "   from VEI_PARAMETRO " +
                        "  where EMPRESA = " + pFiltro.empresa +
                        "    and REVENDA = " + pFiltro.revenda;

                // Rows[0] throws when VEI_PARAMETRO has no row for this empresa and revenda. The
                // catch turns that, and any other exception in this block, into the message
                // pointing the user to the parameters screen.
                DataRow DR_PARAMETRO = Conexao.GetInstance().GetData(sSql).Tables[0].Rows[0];
                iTipoRetorno = DR_PARAMETRO["TIPO_CONTATO"].ToString().ToInt();
                // The SUB_TIPO_CONTATO value is passed to NovoContato right after the TIPO_CONTATO
                // value.
                iMesesAssociacaoPropostaVenda = DR_PARAMETRO["SUB_TIPO_CONTATO"].ToString().ToInt();
            }
            catch (Exception)
            {
                throw new ArgumentException("Acesse o menu: Veiculos > Parametros > aba Geral e preencha o campo 'Tipo Contato' e 'Sub Tipo Contato'.");
            }

            // The contact is always opened with the fixed "A" and the fixed purchase-interest
            // description. Only the direction, the department, the people, the client, the form of
            // contact and the traffic origin vary.
            int iNumeroAtendimento = NovoContato(
                "A",
                "REGISTRO DE INTERESSE EM COMPRA DE VEÍCULO",
                sAtivoPassivo,
                sPerguntarTroca,
                iDepartamento,
                iTipoRetorno,
                iMesesAssociacaoPropostaVenda,
                pFiltro.codigoUsuario,
                iVendedorEncaminhado,
                pFiltro.cliente,
                iFormaContato,
                iOrigemTrafego, pFiltro.empresa, pFiltro.revenda);

            if (sSubTipoTrafego != "")
            {
                sSql = "update CAC_CONTATO" +
                        "    set SUBTIPO_TRAFEGO = " + sSubTipoTrafego +
                        " where EMPRESA = " + pFiltro.empresa +
                        "   and REVENDA = " + pFiltro.revenda +
                        "   and CONTATO = " + iNumeroAtendimento;

                Conexao.GetInstance().ManipulasiData(sSql);
            }

            // Outside the brand process (processoSelrozo), hand the store-flow contact to the
            // forwarded seller and clear the seller's release date.
            if (!processoSelrozo)
            {
                // The row is matched by USUARIO equal to the forwarded seller's code. When no such
                // seller row exists, the update changes nothing and no error is raised.
                sSql = "update FAT_VENDEDOR" +
                        "    set DTA_LIBERACAO = null," +
                        "        CONTATO_FLUXO_LOJA = " + iNumeroAtendimento +
                        " where EMPRESA = " + pFiltro.empresa +
                        "   and REVENDA = " + pFiltro.revenda +
                        "   and USUARIO = " + iVendedorEncaminhado;

                Conexao.GetInstance().ManipulasiData(sSql);

            }

            #region PROCESSO SELROZO
            // Processo do Selrozo
            if (processoSelrozo)
            {
                string auxNuUsado = "";

                string auxInteressadoPor = "";
                // Values other than 0, 1 and 2 leave both codes empty. NOVO_USADO is then set to
                // '' and the interest is posted with an empty PretendidoNu.
                switch (pFiltro.interessePor)
                {
                    case 0: // ATRIBUI O INTERESSE NOVO
                        auxNuUsado = "N";
                        auxInteressadoPor = "N";
                        break;
                    case 1: // ATRIBUI O INTERESSE EM USADO
                        auxNuUsado = "U";
                        auxInteressadoPor = "U";
                        break;
                    case 2: // ATRIBUI O INTERESSE EM TROCA
                        auxNuUsado = "C";
                        auxInteressadoPor = "N";
                        break;
                }

                // The contact keeps the three-way code, so a trade-in shows as C here, while the
                // interest below only ever gets N or U.
                sSql = "update CAC_CONTATO" +
                    "    set NOVO_USADO = '" + auxNuUsado +
                    "' where EMPRESA = " + pFiltro.empresa +
                    "   and REVENDA = " + pFiltro.revenda +
                    "   and CONTATO = " + iNumeroAtendimento;

                Conexao.GetInstance().ManipulasiData(sSql);

                FuncoesGerais FuncoesGerais = new FuncoesGerais();
                // cacInteresseModulo is a field of the class and is replaced on every call that
                // takes this path.
                cacInteresseModulo = new CacInteresseModulo();

                if (pFiltro.modeloVeiculoInteresse == null)
                {
                    // A null model becomes "-1", so the interest's Modelo is never null.
                    pFiltro.modeloVeiculoInteresse = "-1";
                }

                int? familia = null;
                int? anoModelo = null;

                long? marcaVeiculoInteresse = null;
                long? modeloVeiculoInteresse = null;
                long? versaoModeloInteresse = null;

                // A used-car interest with brand, model and version codes all positive is
                // described by those codes and the year. The model string and colors are cleared
                // so they don't compete with the coded vehicle. A used interest missing any code
                // keeps the model string and colors and leaves the code fields null.
                if (pFiltro.CodigoMarca > 0 && pFiltro.CodigoModelo > 0 && pFiltro.VersaoModelo > 0 && auxInteressadoPor == "U")
                {
                    marcaVeiculoInteresse = pFiltro.CodigoMarca;
                    modeloVeiculoInteresse = pFiltro.CodigoModelo;
                    versaoModeloInteresse = pFiltro.VersaoModelo;
                    anoModelo = pFiltro.AnoModelo;
                    pFiltro.modeloVeiculoInteresse = "-1";
                    pFiltro.corExterna = null;
                    pFiltro.corInterna = null;
                }


                // Every case except used, including the empty code from an unmatched interessePor,
                // stores the family instead.
                if (auxInteressadoPor != "U")
                {
                    familia = pFiltro.familiaVeiculoInteresse.ToInt();
                }

                // IDENTIFICA QUAL O TIPO: USADO DE COMPRA OU TROCA E INCLUI UM INTERESSE
                cacInteresseModulo.PostInteresseSimplificado(new DTO.Models.CRM.CacInteresseModel()
                {
                    Interesse = FuncoesGerais.BuscaProximoNumero(1, 1, "CAC_INTERESSE", "INTERESSE", 1),
                    Empresa = pFiltro.empresa,
                    Revenda = pFiltro.revenda,
                    Contato = (long)iNumeroAtendimento,
                    Modelo = pFiltro.modeloVeiculoInteresse,
                    QtdPretendida = 1,
                    PossibilidadeFechar = 0,
                    PretendidoNu = auxInteressadoPor,
                    ClienteMarca = pFiltro.clienteMarca,
                    MarcaClienteAtual = pFiltro.marcaVeiculoCliente,
                    ModeloVeiculoAtual = pFiltro.modeloVeiculoCliente,
                    CorExterna = pFiltro.corExterna,
                    CorInterna = pFiltro.corInterna,
                    Familia = familia,
                    CodigoMarca = marcaVeiculoInteresse,
                    CodigoModelo = modeloVeiculoInteresse,
                    VersaoModelo = versaoModeloInteresse,
                    Ano = anoModelo
                });

                // Declared outside the try so the follow-up, lead and reception steps below can
                // read Ficha.Ficha.
                DTO.Models.CRM.CacFichaModel Ficha;
                try
                {
                    // Temperatura: NegocioFechado true gives "S". Otherwise ProspecaoPerdida "S"
                    // gives "X", and anything else gives "B". For example, NegocioFechado null
                    // with the default "N" yields "B". ContatoPrincipal ties the ficha to the
                    // contact just created.
                    Ficha = new DTO.Models.CRM.CacFichaModel()
                    {
                        Empresa = pFiltro.empresa,
                        Revenda = pFiltro.revenda,
                        Ficha = FuncoesGerais.BuscaProximoNumero(1, 1, "CAC_FICHA", "FICHA", 1),
                        DtaAbertura = FuncoesGerais.DataHoraBD(),
                        Temperatura = pFiltro.NegocioFechado.GetValueOrDefault() ? "S" : (ProspecaoPerdida == "S" ? "X" : "B"),
                        DtaAtualizacaoTemperatura = FuncoesGerais.DataHoraBD(),
                        ContatoPrincipal = iNumeroAtendimento
                    };

                    // Set before PostCacFicha, but a failed post throws out of the method, so a
                    // number whose ficha was not stored is never returned.
                    dFichaCodigo = Ficha.Ficha;

                    CacFichaModulo CacFichaModulo = new CacFichaModulo();
                    CacFichaModulo.PostCacFicha(Ficha);
                }
                catch (Exception err)
                {
                    // Only the inner message is kept. The contact and interest written earlier
                    // stay in place.
                    throw new Exception("Falha ao inserir na tabela CAC_FICHA. " + err.Message);
                }

                // ATRIBUI O COMENTARIO DE RECEPCAO PARA O CLIENTE
                if (string.IsNullOrEmpty(pFiltro.descricao))
                {
                    pFiltro.descricao = "RECEPCAO AO CLIENTE.";
                }

                // A lead's reception text replaces any description given by the caller, and also
                // the default above. It then becomes the follow-up text and the Observacao of the
                // reception activity.
                if (pFiltro.codigoLead.GetValueOrDefault() > 0)
                    pFiltro.descricao = ObterDadosRecepcaoLead(pFiltro.codigoLead.Value, pFiltro.revendaLead.GetValueOrDefault(pFiltro.revenda));

                // INCLUI UMA PROVIDENCIA
                if (pFiltro.VendaGerente != true || pFiltro.NegocioFechado == true)
                {
                    // Runs unless this is an open manager sale: VendaGerente false or null, or
                    // NegocioFechado true. An open manager sale gets only the VDG activity further
                    // down.
                    CacProvidenciaModulo CacProvidenciaModulo = new CacProvidenciaModulo();
                    // The returned follow-up identifier links the realized ATIVIDADE activity
                    // posted next to this follow-up.
                    var providencia = CacProvidenciaModulo.IncluirProvidencia(
                        pFiltro.empresa,
                        pFiltro.revenda,
                        iNumeroAtendimento,
                        pFiltro.codigoUsuario,
                        -1,
                        iFormaContato,
                        iFormaContato,
                        pFiltro.descricao,
                        null,
                        -1,
                        false,
                        ATIVIDADE,
                        "S",
                        "N",
                        "M",
                        null,
                        null);

                    // Posted as realized ("R") and not integrated, on the new contact and ficha.
                    var cacAtividade = new DTO.Models.CRM.CacAtividadeModel
                    {
                        Empresa = pFiltro.empresa,
                        Revenda = pFiltro.revenda,
                        Contato = (long)iNumeroAtendimento,
                        Ficha = Ficha.Ficha,
                        Atividade = ATIVIDADE,
                        Status = "R",
                        DtaAtividade = DateTime.Now,
                        DtaContatoAgendado = null,
                        DtaContatoRealizado = null,
                        Observacao = null,
                        Integrado = "N",
                        Providencia = providencia,
                    };

                    var activityModule = new CacAtividadeModulo();
                    activityModule.PostCacAtividade(cacAtividade);

                    // Gera atividade para agendamento de próximo contato
                    if (ProspecaoPerdida == "N")
                    {
                        // The same object is reused, so Ficha, Providencia and DtaAtividade carry
                        // over from the first activity. Only the code, the status and the
                        // observation change before the second post, which passes true. The
                        // default ProspecaoPerdida "N" takes this branch; "S" skips it.
                        cacAtividade.Atividade = "PH1";
                        cacAtividade.Status = null;
                        cacAtividade.Observacao = null;
                        activityModule.PostCacAtividade(cacAtividade, true);
                    }
                }

                // Uses the same revenda fallback as the earlier lead lookups. Without a lead code,
                // LEAD_ID is compared with -1, so the query normally finds nothing.
                string sqlSelectLead = $@"select EMPRESA,
                                       REVENDA,
                                       LEAD_ID as LeadId,
                                       COMENTARIO,
                                       DATA_INSERCAO as DataInsercao,
                                       DATA_INCLUSAO_DMS as DataInclusaoDms
                                  from TOY_LEADS_ENTRADA tle
                                 where EMPRESA = {pFiltro.empresa}
                                   and REVENDA = {pFiltro.revendaLead.GetValueOrDefault(pFiltro.revenda)}
                                   and LEAD_ID = {pFiltro.codigoLead.GetValueOrDefault(-1)}";

                var leadInfo = Conexao.GetInstance().Obter<DadosLeadModel>(sqlSelectLead);

                // A missing row or a LeadId of 0 skips lead tracking. leadInfo is still passed on
                // to the reception step, which accepts null.
                if (leadInfo != null && leadInfo.LeadId > 0)
                {
                    GravarAcompanhamentoLead(pFiltro.empresa, pFiltro.revenda, iNumeroAtendimento, pFiltro.codigoUsuario, iFormaContato, Ficha.Ficha, leadInfo);
                }

                // Grava os dados de recepção da prospecção
                GravarRecepcaoProspecao(pFiltro, iNumeroAtendimento, iFormaContato, Ficha.Ficha, leadInfo, fichaAPartirDeLead);

                // Realized at once, already integrated ("S") and without a follow-up, in contrast
                // to the activities posted above.
                if (pFiltro.VendaGerente == true)
                {
                    // ATRIBUI A ATIVIDADE
                    DTO.Models.CRM.CacAtividadeModel cacAtividade = new DTO.Models.CRM.CacAtividadeModel()
                    {
                        Empresa = pFiltro.empresa,       //Int
                        Revenda = pFiltro.revenda,    //Int
                        Contato = (long)iNumeroAtendimento,    //Int
                        Ficha = Ficha.Ficha,
                        Atividade = "VDG",
                        Status = "R",
                        DtaAtividade = DateTime.Now,
                        DtaContatoAgendado = null,
                        DtaContatoRealizado = DateTime.Now,
                        Observacao = "Venda Gerente",
                        Integrado = "S",
                    };

                    CacAtividadeModulo CacAtividadeModulo = new CacAtividadeModulo();
                    CacAtividadeModulo.PostCacAtividade(cacAtividade);
                }

            }
            #endregion

            // RETORNA O RESULTADO
            return new DTO.Models.CRM.CacContatoFichaModel()
            {
                Contato = (double)iNumeroAtendimento,
                Ficha = dFichaCodigo
            };
        }

        /// <summary>
        /// Closes a contact with situation 'F'. The closing date is dataProcessamento, or now when
        /// it is null, formatted by CNPUtils.DataPSql for the current database and concatenated
        /// into the SQL, while the other values are bound. Resultado is 'P' when vendaPerdida is
        /// true (the default) and 'R' otherwise. With a transaction, the update runs on DbContext
        /// inside it; without one, it goes through Conexao.
        /// </summary>
        public void FinalizaContato(int empresa, int revenda, long contato, DateTime? dataProcessamento, bool vendaPerdida = true, IDbTransaction transaction = null)
        {
            string dtFechamento = dataProcessamento != null ? CNPUtils.DataPSql(dataProcessamento.Value, Conexao.BancoDados()) : CNPUtils.DataPSql(DateTime.Now, Conexao.BancoDados());

            string sql = @"UPDATE CAC_CONTATO 
                        SET 
                            SITUACAO = 'F',
                            RESULTADO = :Resultado,
                            DTA_FECHAMENTO = " + dtFechamento + @"
                        WHERE
                            EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND CONTATO = :Contato
                        ";

            var cacContatoParam = new { Empresa = empresa, Revenda = revenda, Contato = contato, Resultado = vendaPerdida ? 'P' : 'R' };

            if (transaction == null)
            {
                Conexao.GetInstance().ManipulasiData(sql, cacContatoParam);
            }
            else
            {
                DbContext.Execute(sql, cacContatoParam, transaction);
            }
        }
        
        /// <summary>
        /// Returns three ints in a fixed order: [0] TIPO_CONTATO, [1] SUB_TIPO_CONTATO, [2]
        /// ORIGEM_TRAFEGO. Rows[0] throws when no parameter row exists, and unlike in
        /// RegistrarAtendimento, nothing here catches it.
        /// </summary>
        public int[] ObterTipoContato(int empresa, int revenda)
        {
            int[] arCampos = new int[3];
            DataRow DR;
            string sSql;

            sSql = $@"select TIPO_CONTATO, 
                                SUB_TIPO_CONTATO,
                                ORIGEM_TRAFEGO from VEI_PARAMETRO
                               where EMPRESA = {empresa}
                               and REVENDA = {revenda}";

            DR = Conexao.GetInstance().GetData(sSql).Tables[0].Rows[0];
            arCampos[0] = DR["TIPO_CONTATO"].ToString().ToInt();
            arCampos[1] = DR["SUB_TIPO_CONTATO"].ToString().ToInt();
            arCampos[2] = DR["ORIGEM_TRAFEGO"].ToString().ToInt();

            return arCampos;
        }

        public DTO.Models.CRM.CacDetalheContatoModel DadosContato(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // Each column is aliased to the property name of CacDetalheContatoModel so the query
            // result maps onto it by name.
            string sql = @"SELECT EMPRESA Empresa, 
                                REVENDA Revenda, 
                                CONTATO Contato, 
                                DTA_CONTATO DataContato, 
                                SITUACAO Situacao, 
                                DES_CONTATO DescricaoContato, 
                                ATIVO_PASSIVO AtivoPassivo, 
                                DEPARTAMENTO Departamento, 
                                TIPO_CONTATO TipoContato, 
                                SUB_TIPO_CONTATO SubtipoContato, 
                                USUARIO_ABRIU UsuarioAbriu, 
                                USUARIO_ENCAMINHADO UsuarioEncaminhado, 
                                CLIENTE Cliente, 
                                FORMA_CONTATO FormaContato, 
                                ORIGEM Origem, 
                                ORIGEM_TRAFEGO OrigemTrafego,
                                LEMBRAR Lembrar,
                                TIPO_ATENDIMENTO TipoAtendimento,
                                TIPO_TRAFEGO TipoTrafego,
                                TIPO_TRANSACAO TipoTransacao,
                                PESSOA_CONTATO PessoaContato,
                                MELHOR_HORARIO MelhorHorario,
                                MELHOR_PERIODO MelhorPeriodo,
                                MELHOR_TELEFONE as MelhorTelefone,
                                DDD_1 as DDDTelefone1,
                                TELEFONE_1 as Telefone1,
                                DDD_2 as DDDTelefone2,
                                TELEFONE_2 as Telefone2,
                                DDD_3 as DDDTelefone3,
                                TELEFONE_3 as Telefone3
                           FROM CAC_CONTATO 
                          WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND CONTATO = :contato";

            // The transaction is passed through as given, so a caller inside a transaction sees
            // its own uncommitted changes to the contact.
            DTO.Models.CRM.CacDetalheContatoModel cacContatoModel = DbContext.Obter<DTO.Models.CRM.CacDetalheContatoModel>(sql, new { empresa, revenda, contato }, transaction);

            return cacContatoModel;
        }
        
        public int ObterUsuarioAbriuAtendimento(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // Reads the user who opened the contact, within the caller's transaction when one is
            // given.
            string sql = "SELECT USUARIO_ABRIU FROM CAC_CONTATO WHERE EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato";

            var usuario = DbContext.ExecuteScalar<int>(sql, new { empresa, revenda, contato }, transaction);

            return usuario;
        }
        public int ObterUsuarioEncaminhadoAtendimento(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // Same lookup as ObterUsuarioAbriuAtendimento, for the user the contact was forwarded
            // to.
            string sql = "SELECT USUARIO_ENCAMINHADO FROM CAC_CONTATO WHERE EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato";

            var usuario = DbContext.ExecuteScalar<int>(sql, new { empresa, revenda, contato }, transaction);

            return usuario;
        }
        /// <summary>
        /// The client record (FAT_CLIENTE) of the contact's client, for the checks made before a
        /// proposal goes on; null when the contact or its client is not found.
        /// </summary>
        public DataRow GetCacContatoDadosCliente(int empresa, int revenda, long contato)
        {
            const string sql = @"select CLI.*
                                   from CAC_CONTATO CC
                                  inner join FAT_CLIENTE CLI on (CLI.CLIENTE = CC.CLIENTE)
                                  where CC.EMPRESA = :empresa
                                    and CC.REVENDA = :revenda
                                    and CC.CONTATO = :contato";

            // Reads the joined client row as a column-name to value map. A null result covers both
            // a missing contact and a contact whose client has no FAT_CLIENTE row.
            IDictionary<string, object> registro = DbContext.ToDictionary(sql, new { empresa, revenda, contato });
            if (registro == null)
            {
                return null;
            }

            // Rebuilds a one-row DataTable so callers get a DataRow. Column names are upper-cased
            // so lookups such as row["CLIENTE"] work whatever case the query returns.
            var tabela = new DataTable("FAT_CLIENTE");
            foreach (var campo in registro)
            {
                tabela.Columns.Add(campo.Key.ToUpperInvariant(), typeof(object));
            }

            DataRow cliente = tabela.NewRow();
            foreach (var campo in registro)
            {
                // DataRow stores missing values as DBNull.Value, so nulls from the map are
                // converted before assignment.
                cliente[campo.Key.ToUpperInvariant()] = campo.Value ?? DBNull.Value;
            }
            // The row is added to its table before it is returned.
            tabela.Rows.Add(cliente);

            return cliente;
        }

        /// <summary>
        /// Whether the lead's client is already a client of the brand (S/N), as the lead brought it
        /// in (TOY_LEADS_ENTRADA.CLIENTE_SELROZO). A lead without that answer counts as "N".
        /// </summary>
        private string ObterClienteMarca(int leadId, int revenda)
        {
            // Filters by revenda and lead only, not by empresa.
            const string sql = @"select CLIENTE_SELROZO
                                   from TOY_LEADS_ENTRADA
                                  where REVENDA = :revenda
                                    and LEAD_ID = :leadId";

            string clienteMarca = DbContext.ObterScalar<string>(sql, new { revenda, leadId });

            return string.IsNullOrEmpty(clienteMarca) ? "N" : clienteMarca;
        }

        /// <summary>
        /// The reception text of a lead: what the lead brought in (TOY_LEADS_ENTRADA), written out
        /// as the description of the contact's first follow-up.
        /// </summary>
        private string ObterDadosRecepcaoLead(int leadId, int revenda)
        {
            // Filters by revenda and lead only, like ObterClienteMarca.
            const string sql = @"select LEAD_ID,
                                        DATA_INSERCAO,
                                        NOME,
                                        EMAIL,
                                        TELEFONE,
                                        CIDADE,
                                        ESTADO,
                                        CONCESSIONARIA_INTERESSE,
                                        USADO_FORMA_PAGAMENTO,
                                        COMENTARIO
                                   from TOY_LEADS_ENTRADA
                                  where REVENDA = :revenda
                                    and LEAD_ID = :leadId";

            IDictionary<string, object> lead = DbContext.ToDictionary(sql, new { revenda, leadId });

            if (lead == null)
            {
                // Same text as the default description in RegistrarAtendimento, so a missing lead
                // row leaves the follow-up text unchanged in effect.
                return "RECEPCAO AO CLIENTE.";
            }

            // Returns null both when the column is absent from the row and when its value is null.
            string Campo(string coluna) => lead.TryGetValue(coluna, out object valor) ? valor?.ToString() : null;

            // The text always starts with the lead header and always carries the used-as-payment
            // line; every other field appears only when it is not empty. For example, lead 42 with
            // only NOME filled and USADO_FORMA_PAGAMENTO "0" gives the header, the NOME entry and
            // "USADO COMO FORMA DE PAGAMENTO: NAO", joined by "; ".
            var dados = new List<string>
            {
                "RECEPCAO DE LEAD DIGITAL " + Campo("LEAD_ID")
            };

            // The date is included only when the value comes back as a DateTime; any other type
            // leaves it out.
            if (lead.TryGetValue("DATA_INSERCAO", out object dataInsercao) && dataInsercao is DateTime dataLead)
                dados.Add("DATA DO LEAD: " + dataLead.ToString("dd/MM/yyyy HH:mm"));
            if (!string.IsNullOrEmpty(Campo("NOME")))
                dados.Add("NOME: " + Campo("NOME"));
            if (!string.IsNullOrEmpty(Campo("EMAIL")))
                dados.Add("E-MAIL: " + Campo("EMAIL"));
            if (!string.IsNullOrEmpty(Campo("TELEFONE")))
                dados.Add("TELEFONE: " + Campo("TELEFONE"));
            // The state is appended as "/state" only when present. A state without a city is
            // dropped together with the city.
            if (!string.IsNullOrEmpty(Campo("CIDADE")))
                dados.Add("CIDADE: " + Campo("CIDADE") + (string.IsNullOrEmpty(Campo("ESTADO")) ? "" : "/" + Campo("ESTADO")));
            if (!string.IsNullOrEmpty(Campo("CONCESSIONARIA_INTERESSE")))
                dados.Add("CONCESSIONARIA: " + Campo("CONCESSIONARIA_INTERESSE"));
            // USADO_FORMA_PAGAMENTO holds '1' when the lead offers a used car as payment.
            dados.Add("USADO COMO FORMA DE PAGAMENTO: " + (Campo("USADO_FORMA_PAGAMENTO") == "1" ? "SIM" : "NAO"));
            if (!string.IsNullOrEmpty(Campo("COMENTARIO")))
                dados.Add("COMENTARIO: " + Campo("COMENTARIO"));

            return string.Join("; ", dados);
        }

        /// <summary>
        /// Follows the lead on the new sales record: a follow-up (providência) by the user for the
        /// lead, and the realized LEA (Lead Digital) activity tied to it, not yet integrated, so the
        /// brand's event list picks it up.
        /// </summary>
        private void GravarAcompanhamentoLead(int empresa, int revenda, int contato, int usuario, int formaContato, long ficha, DadosLeadModel leadInfo)
        {
            // For example, lead 42 with comment "x" gives "LEAD DIGITAL 42: x"; with no comment,
            // just "LEAD DIGITAL 42".
            string descricao = ("LEAD DIGITAL " + leadInfo.LeadId + (string.IsNullOrEmpty(leadInfo.Comentario) ? "" : ": " + leadInfo.Comentario));

            // The follow-up is opened under the CacAtividadeModulo.Leads code, and the returned
            // identifier is stored on the activity posted next.
            var providencia = new CacProvidenciaModulo().IncluirProvidencia(
                empresa,
                revenda,
                contato,
                usuario,
                -1,
                formaContato,
                formaContato,
                descricao,
                null,
                -1,
                false,
                CacAtividadeModulo.Leads,
                "S",
                "N",
                "M",
                null,
                null);

            new CacAtividadeModulo().PostCacAtividade(new DTO.Models.CRM.CacAtividadeModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = (long)contato,
                Ficha = ficha,
                Atividade = CacAtividadeModulo.Leads,
                Status = "R",
                DtaAtividade = DateTime.Now,
                DtaContatoAgendado = null,
                // The lead was made when it came in, before the DMS took it in.
                DtaContatoRealizado = leadInfo.DataInsercao ?? leadInfo.DataInclusaoDms ?? DateTime.Now,
                Observacao = leadInfo.Comentario,
                Integrado = "N",
                Providencia = providencia
            });
        }

        /// <summary>
        /// Records how the sales record was opened: a realized PRO (Prospecção) activity when the
        /// form of contact is a prospection or lead one (CAC_FORMA_CONTATO.TIPO_CONTATO PROS/LEAD)
        /// or the record comes from a lead, else a realized RCP (Recepção). These are the activities
        /// the seller's agenda lists under reception/prospection.
        /// </summary>
        private void GravarRecepcaoProspecao(DTO.Models.CRM.FiltroCacContatoModel pFiltro, int contato, int formaContato, long ficha, DadosLeadModel leadInfo, bool fichaAPartirDeLead)
        {
            // The form of contact's type is looked up by empresa and code. When no row is found,
            // the result matches neither PROS nor LEAD.
            const string sql = @"select TIPO_CONTATO
                                   from CAC_FORMA_CONTATO
                                  where EMPRESA = :empresa
                                    and FORMA_CONTATO = :formaContato";

            string tipoContato = DbContext.ObterScalar<string>(sql, new { empresa = pFiltro.empresa, formaContato });
            // Either the caller's flag or a lead row found by RegistrarAtendimento marks the
            // record as coming from a lead.
            bool veioDeLead = fichaAPartirDeLead || (leadInfo != null && leadInfo.LeadId > 0);

            // For example, a form of contact typed "PROS" gives Prospeccao, and so does any lead
            // origin. A form typed anything else, or not found, with no lead gives Recepcao.
            string atividade = (veioDeLead || tipoContato == "PROS" || tipoContato == "LEAD")
                ? CacAtividadeModulo.Prospeccao
                : CacAtividadeModulo.Recepcao;

            // Observacao takes pFiltro.descricao, which by this point may already hold the lead
            // reception text built by ObterDadosRecepcaoLead.
            new CacAtividadeModulo().PostCacAtividade(new DTO.Models.CRM.CacAtividadeModel
            {
                Empresa = pFiltro.empresa,
                Revenda = pFiltro.revenda,
                Contato = (long)contato,
                Ficha = ficha,
                Atividade = atividade,
                Status = "R",
                DtaAtividade = DateTime.Now,
                DtaContatoAgendado = null,
                DtaContatoRealizado = DateTime.Now,
                Observacao = pFiltro.descricao,
                Integrado = "N"
            });
        }
    }
}
