/*
 * Synchronises customer packages from an external service into the DMS customer table. It also
 * holds assorted FAT_CLIENTE and FAT_FINALIDADES data access. SyncPackage fetches the packages and
 * hands each one to AtualizaClientes. That method picks valid CPF documents and loads the matching
 * DMS rows. For each match it drops deleted clients, anonymises flagged ones, or copies consent
 * flags, addresses, phones and e-mail into the row before UpdateCustomer, removing each handled
 * client from the package list. Consent flags come from the FAT_FINALIDADES configuration, which
 * ObterFinalidades reads and InsereFinalidade, AtualizaFinalidades and RemoveFinalidade maintain.
 */
using MelveLin.DTO;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Geral;
using MelveLin.DTO.Results.Geral;
using MelveLin.DTO.Results.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Model;
using System.Data;
using System.Text.RegularExpressions;


#nullable enable
namespace MelveLin.Faturamento.Modulo {
public partial class FatClienteModulo : BaseModulo {    

        /// <summary>
        /// Atualiza os clientes no DMS Conforme lista de clientes de resultado
        /// </summary>
        /// <param name="Clientes">Lista de clientes</param>
        private AnonimizacaoRequest AtualizaClientes(ReshopSyncPackageClienteResultModel Clientes)
        {
            // Collects the CPF documents to look up in the DMS, one per accepted client;
            // duplicates are passed on as received.
            List<string> ListaFilter = new();
            // Gathers one entry per anonymisation attempt. SyncPackage sets ClientId on it and
            // sends it only when it is non-empty.
            AnonimizacaoRequest anonimizacao = new();

            for (int i = 0; i < Clientes.Clientes.Count; i++)
            {
                var documento = string.Empty;
                // A Documento longer than 11 characters is not used as a CPF, so Documento2 is
                // tried instead. If both are longer, documento stays empty and the client is not
                // looked up. Example: a 14-character Documento with an 11-digit Documento2 selects
                // Documento2.
                if(Clientes.Clientes[i].Documento.Length > 11)
                {
                    if (Clientes.Clientes[i].Documento2.Length <= 11)
                    {
                         documento = Clientes.Clientes[i].Documento2;
                    }
                }
                else
                {
                    documento = Clientes.Clientes[i].Documento;
                }
                
                // Only documents that start with a digit and pass CPFValido are queried. The
                // emptiness test comes first, so documento[0] is never read on an empty string.
                if (!string.IsNullOrEmpty(documento) && char.IsDigit(documento[0]) && documento.CPFValido())
                {
                    ListaFilter.Add(documento);
                }
            }

            // Only DMS customers found for the filtered CPFs are processed. Package clients with
            // no DMS row stay in Clientes.Clientes untouched.
            List<SyncPackageDmsClienteModel> ListaClientes = GetDadosClienteDms(ListaFilter);
            // Read once per package and shared by every client's consent calculation below.
            List<FatFinalidadeModel> Finalidades = ObterFinalidades().Finalidades;

            for (int i = 0; i < ListaClientes.Count; i++)
            {
                var ClienteDms = ListaClientes[i];
                // Picks Documento or Documento2 by the same length test as above and left-pads the
                // DMS CPF to 11 with zeros, so a stored "1234567890" matches "01234567890". Find
                // returns the first match. Matched clients are removed afterwards, so a second DMS
                // row with the same CPF can only match another package entry with that document.
                var Cliente = Clientes.Clientes.Find(Cli => (Cli.Documento.Length > 11 ? Cli.Documento2 : Cli.Documento) == ClienteDms.Cpf.PadLeft(11, '0'));

                if (Cliente != null)
                {
                    // Captured before the assignment below so the catch around UpdateCustomer
                    // knows whether the id was new for this row.
                    bool SemCustomerIdReshop = ClienteDms.CustomerIdReshop == null;
                    if (SemCustomerIdReshop) 
                        ClienteDms.CustomerIdReshop = Cliente.Id;

                    // Deleted clients are only dropped from the package. The DMS row is neither
                    // updated nor anonymised, though its CustomerIdReshop may already have been
                    // set in memory above.
                    if (Cliente.Excluido != null && Cliente.Excluido == true)
                    {
                        Clientes.Clientes.Remove(Cliente);
                    }
                    else if (Cliente.Anonimizado != null && Cliente.Anonimizado == true)
                    {
                        try
                        {
                            // Each anonymization is attempted on its own; a BeltaroException is
                            // turned into a failed entry with its message as the reason, so one
                            // failure does not stop the rest of the batch and is still reported
                            // back to the service.
                            this.RealizaAnonimizacao(ClienteDms.Cliente);

                            // The reported Document is Cliente.Documento as received, even when
                            // Documento2 was used for the match.
                            anonimizacao.Documents.Add(new DocumentsAnonymization { Anonymization = true, Document = Cliente.Documento, Reason = string.Empty });
                        }
                        catch (BeltaroException ex)
                        {
                            anonimizacao.Documents.Add(new DocumentsAnonymization { Anonymization = false, Document = Cliente.Documento, Reason = ex.Message});
                        }

                        // Removed whether anonymisation succeeded or failed, so a later DMS row
                        // cannot match this client again.
                        Clientes.Clientes.Remove(Cliente);

                    }
                    //Atualiza dados modificados do cliente recebido
                    else
                    {                        
                        
                        // All five consent flags start at 'N'. A purpose that is missing from the
                        // client's Finalidades, or not configured for that channel, therefore
                        // means no consent.
                        ClienteDms.AceitaSMS = 'N';
                        ClienteDms.AceitaMalaDireta = 'N';
                        ClienteDms.AceitaComunicacao = 'N';
                        ClienteDms.AceitaEmail = 'N';
                        ClienteDms.AceitaContatoFlychat = 'N';

                        // For each channel, the configured purposes whose flag is 'S'; a null flag
                        // counts as 'N'.
                        List<FatFinalidadeModel> AceitaSMS = Finalidades.FindAll(Item => Item.AceitaSMS.GetValueOrDefault('N') == 'S');
                        List<FatFinalidadeModel> AceitaEmail = Finalidades.FindAll(Item => Item.AceitaEmail.GetValueOrDefault('N') == 'S');
                        List<FatFinalidadeModel> AceitaMalaDireta = Finalidades.FindAll(Item => Item.AceitaMalaDireta.GetValueOrDefault('N') == 'S');
                        List<FatFinalidadeModel> AceitaComunicacao  = Finalidades.FindAll(Item => Item.AceitaComunicacao.GetValueOrDefault('N') == 'S');
                        List<FatFinalidadeModel> AceitaContatoFlychat  = Finalidades.FindAll(Item => Item.AceitaContatoFlychat.GetValueOrDefault('N') == 'S');

                        // The loop stops as soon as the flag becomes 'S', so any matching purpose
                        // with Permitido true grants consent and a later false one cannot undo it.
                        // Example: purposes A (Permitido false) then B (Permitido true), both
                        // configured for SMS. A sets 'N' and the loop continues; B sets 'S' and
                        // the loop ends. A null Permitido counts as false.
                        for (int idx = 0; idx < Cliente.Finalidades.Count && ClienteDms.AceitaSMS == 'N'; idx++)
                        {
                            if (AceitaSMS.Find(Item => Item.Codigo == Cliente.Finalidades[idx].Codigo) != null)
                            {
                                ClienteDms.AceitaSMS = Cliente.Finalidades[idx].Permitido == true ? 'S' : 'N';
                            }
                        }

                        // Same rule as the SMS loop, applied to e-mail; the next three loops
                        // repeat it for AceitaMalaDireta, AceitaComunicacao and
                        // AceitaContatoFlychat.
                        for(int idx = 0; idx < Cliente.Finalidades.Count && ClienteDms.AceitaEmail == 'N'; idx++)
                        {
                            if (AceitaEmail.Find(Item => Item.Codigo == Cliente.Finalidades[idx].Codigo) != null)
                            {
                                ClienteDms.AceitaEmail = Cliente.Finalidades[idx].Permitido == true ? 'S' : 'N';
                            }
                        }

                        for (int idx = 0; idx < Cliente.Finalidades.Count && ClienteDms.AceitaMalaDireta == 'N'; idx++)
                        {
                            if (AceitaMalaDireta.Find(Item => Item.Codigo == Cliente.Finalidades[idx].Codigo) != null)
                            {
                                ClienteDms.AceitaMalaDireta = Cliente.Finalidades[idx].Permitido == true ? 'S' : 'N';
                            }
                        }

                        for (int idx = 0; idx < Cliente.Finalidades.Count && ClienteDms.AceitaComunicacao == 'N'; idx++)
                        {
                            if (AceitaComunicacao.Find(Item => Item.Codigo == Cliente.Finalidades[idx].Codigo) != null)
                            {
                                ClienteDms.AceitaComunicacao = Cliente.Finalidades[idx].Permitido == true ? 'S' : 'N';
                            }
                        }

                        for (int idx = 0; idx < Cliente.Finalidades.Count && ClienteDms.AceitaContatoFlychat == 'N'; idx++)
                        {
                            if (AceitaContatoFlychat.Find(Item => Item.Codigo == Cliente.Finalidades[idx].Codigo) != null)
                            {
                                ClienteDms.AceitaContatoFlychat = Cliente.Finalidades[idx].Permitido == true ? 'S' : 'N';
                            }
                        }

                        // The first address fills the delivery fields and the second, when
                        // present, the billing fields; further addresses are ignored. With no
                        // addresses, the DMS address fields keep their stored values.
                        if (Cliente.Enderecos.Count > 0)
                        {
                            ClienteDms.BairroEntrega        = Cliente.Enderecos[0].Bairro;
                            // Hyphens are stripped from the delivery CEP only; the billing CEP
                            // below is copied as received.
                            ClienteDms.CepEntrega           = Cliente.Enderecos[0].Cep.Replace("-", "");
                            ClienteDms.CidadeEntrega        = Cliente.Enderecos[0].Cidade;
                            ClienteDms.ComplementoEntrega   = Cliente.Enderecos[0].Complemento;
                            ClienteDms.LogradouroEntrega    = Cliente.Enderecos[0].Endereco;
                            ClienteDms.UfEntrega            = Cliente.Enderecos[0].Uf;

                            if (Cliente.Enderecos.Count > 1)
                            {
                                ClienteDms.BairroCobranca       = Cliente.Enderecos[1].Bairro;
                                ClienteDms.CepCobranca          = Cliente.Enderecos[1].Cep;
                                ClienteDms.CidadeCobranca       = Cliente.Enderecos[1].Cidade;
                                ClienteDms.ComplementoCobranca  = Cliente.Enderecos[1].Complemento;
                                ClienteDms.LogradouroCobranca   = Cliente.Enderecos[1].Endereco;
                                ClienteDms.UfCobranca           = Cliente.Enderecos[1].Uf;
                            }
                        }


                        if (Cliente.Telefones.Count > 0)
                        {
                            // When several phones map to the same type, the last one in the list
                            // wins. A type that fails to parse falls back to the enum's default
                            // value and is handled as that value. Types other than Residencial and
                            // Celular change nothing.
                            for (int idx = 0; idx < Cliente.Telefones.Count; idx++)
                            {
                                // TipoTelefone comes as text: the number or the name of TelefonesResult.
                                switch(Enum.TryParse(Cliente.Telefones[idx].TipoTelefone, out TelefonesResult tipoTelefone) ? tipoTelefone : default)
                                {
                                    case TelefonesResult.Residencial:
                                        ClienteDms.DddTelefone = Cliente.Telefones[idx].Ddd;
                                        ClienteDms.Telefone = Cliente.Telefones[idx].Telefone;
                                        break;
                                    
                                    case TelefonesResult.Celular:
                                        ClienteDms.DddCelular = Cliente.Telefones[idx].Ddd;
                                        ClienteDms.Celular = Cliente.Telefones[idx].Telefone;
                                        break;
                                        
                                    default:
                                        break;
                                }
                            }
                        }

                        if (Cliente.Redes.Count > 0)
                        {
                            // Only the first network of type Email is used; without one, the
                            // stored e-mail is kept.
                            RedeResultModel Rede = Cliente.Redes.Find(Rede => Rede.TipoRede == RedesResultEnum.Email);
                            if (Rede != null)
                            {
                                ClienteDms.Email = Rede.Endereco;
                            }
                        }

                        try
                        {
                            // Any exception from the update is swallowed. If the row had no
                            // CustomerIdReshop before, AtualizaCustomerIdReshop still stores the
                            // external id even though the full update failed.
                            UpdateCustomer(ClienteDms);
                        }
                        catch
                        {
                            if (SemCustomerIdReshop)
                                AtualizaCustomerIdReshop(ClienteDms.Cliente, Cliente.Id);
                        }
                        finally
                        {
                            // Runs in every outcome, failure included, so the client is never
                            // processed twice within this package.
                            Clientes.Clientes.Remove(Cliente);
                        }
                    }                    
                }
            }
            
            // Holds only anonymisation results; updates and deletions are not reported back.
            return anonimizacao;
        }

        /// <summary>
        /// Processa o lote de clientes, consultando e atualizando a lista de cliente
        /// </summary>
        public async Task SyncPackage(int Empresa, int Revenda)
        {
            // A null result means there is nothing to process; an empty list simply skips the
            // loop.
            List<ReshopSyncPackageClienteResultModel>? ListaClientes = await ReshopModulo.GetCustomerFromPackages(Empresa, Revenda);
            

            if (ListaClientes != null)
            {
                // Looked up once per call and stamped on every package's confirmation request.
                string ClientId = new GerCadastroReshopModulo().ObterCadastroReshop(Empresa, Revenda).ClientId;

                foreach (ReshopSyncPackageClienteResultModel Clientes in ListaClientes)
                {
                    // Packages are handled strictly in order, and each confirmation is awaited
                    // before the next package starts.
                    AnonimizacaoRequest anonimizacao = AtualizaClientes(Clientes);
                    anonimizacao.ClientId = ClientId;

                    // Sent only when this package had at least one anonymisation attempt,
                    // successful or failed.
                    if (anonimizacao.Documents.Count > 0)
                        await ReshopModulo.ConfirmAnonymization(anonimizacao, Empresa, Revenda);
                }
            }
        }

        /// <summary>
        /// Realiza o Termino do Sync
        /// </summary>
        public async Task EndSyncPackage(int Empresa, int Revenda)
        {
            // SyncPackage does not call this, so the caller decides when the sync is closed.
            await ReshopModulo.EndSyncPackage(Empresa, Revenda);
        }

        /// <summary>
        /// Realiza Insert de Finalidade
        /// </summary>
        /// <param name="Finalidade">Finalidade a ser incluida</param>
        public void InsereFinalidade(FatFinalidadeModel Finalidade)
        {
            // Parameters bind by name from the model's properties. The column list has no
            // ACEITA_CONTATO_FLYCHAT, so that flag is written only through AtualizaFinalidades.
            DbContext.Execute("INSERT INTO FAT_FINALIDADES (CODIGO, DESCRICAO, ACEITA_EMAIL, ACEITA_SMS, ACEITA_MALA_DIRETA, ACEITA_COMUNICACAO) " +
                              "VALUES (:Codigo, :Descricao, :AceitaEmail, :AceitaSMS, :AceitaMalaDireta, :AceitaComunicacao)", Finalidade);
        }

        /// <summary>
        /// Remove uma Finalidade
        /// </summary>
        public void RemoveFinalidade(string Codigo)
        {
            string Cmd = "DELETE FROM FAT_FINALIDADES WHERE CODIGO = :Codigo";

            // These codes form the fixed purpose group and are refused before the DELETE runs. The
            // match is exact and case-sensitive, since List.Contains uses ordinary string
            // equality.
            List<string> CodigoFinalidadesFiedas = new() { "PARTICIPAFIDELIDADE", "PROMOTELEFONE", "PROMOENDERECO", "PROMOEMAIL", "FIDELIDADETELEFONE", "FIDELIDADEENDERECO", "FIDELIDADEEMAIL", "PARTICIPAPROMOCOES", "REDESSOCIAIS" };
            if (CodigoFinalidadesFiedas.Contains(Codigo))
            {
                throw new BeltaroException($"Não é possivel remover a finalidade {Codigo}, pois faz parte do grupo de finalidades fixas.", new System.Diagnostics.StackTrace(true), 412);
            }

            DbContext.Execute(Cmd, new { Codigo = Codigo });
        }

        /// <summary>
        /// Atualiza as Finalidades
        /// </summary>
        /// <param name="Finalidade">Finalidades a serem atualizadas</param>
        public void AtualizaFinalidades(FatFinalidadeModel Finalidade)
        {
            // Matches by CODIGO and rewrites all five channel flags; DESCRICAO is not changed
            // here.
            DbContext.Execute("UPDATE FAT_FINALIDADES SET ACEITA_SMS = :AceitaSMS, ACEITA_EMAIL = :AceitaEmail, ACEITA_MALA_DIRETA = :AceitaMalaDireta, ACEITA_COMUNICACAO = :AceitaComunicacao, ACEITA_CONTATO_FLYCHAT = :AceitaContatoFlychat " +
                              "WHERE CODIGO = :Codigo", Finalidade);
        }

        /// <summary>
        /// Obtem Lista de Finalidades
        /// </summary>
        /// <returns>Lista de Finalidades</returns>
        public FatFinalidadeResult ObterFinalidades()
        {
            // Reads the whole table unfiltered, with aliases equal to the FatFinalidadeModel
            // property names. AtualizaClientes derives every consent flag from the Aceita columns
            // read here.
            List<FatFinalidadeModel> ListaFinalidades = DbContext.ObterLista<FatFinalidadeModel>("SELECT CODIGO AS Codigo, DESCRICAO AS Descricao, ACEITA_SMS AS AceitaSMS, ACEITA_MALA_DIRETA AS AceitaMalaDireta, " +
                                                                                                  "ACEITA_EMAIL AS AceitaEmail, ACEITA_COMUNICACAO AS AceitaComunicacao, ACEITA_CONTATO_FLYCHAT AS AceitaContatoFlychat " +
                                                                                                  "FROM FAT_FINALIDADES");

            FatFinalidadeResult Resultado = new FatFinalidadeResult()
            {
                Finalidades = ListaFinalidades
            };

            return Resultado;
        }

        /// <summary>
        /// Lists each client once, grouped by code and name, that has a VEI_RETORNO row for the
        /// given Empresa, Revenda and TipoRetorno. Single quotes in TipoRetorno are doubled before
        /// it is placed inside the SQL literal.
        /// </summary>
        public SelRegistro SelRegistroFornecedorFI(SelRegistroFornecedorFIModel pFiltro)
        {
            return new SelRegistro()
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoChave = "Cód. Fornecedor",
                fCampoDescricao = "Nome",
                Colunas = new string[] { "Cód. Fornecedor", "Nome" },
                fCommandText = $@"select C.CLIENTE, C.NOME
                                        from VEI_RETORNO R
                                        inner join FAT_CLIENTE C
                                        on (C.CLIENTE = R.CLIENTE)
                                    where R.EMPRESA = {pFiltro.Empresa}       
                                        and R.REVENDA = {pFiltro.Revenda}
                                        and R.TIPO_RETORNO = '{pFiltro.TipoRetorno?.Replace("'", "''")}'
                                    group by C.CLIENTE, C.NOME",
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionado,
            };
        }

        /// <summary>
        /// Monta o seletor dos bloqueios de cliente a crédito, em um select/dropdown
        /// </summary>
        /// <returns>SelRegistroListaFixa</returns>
        public SelRegistroListaFixa<ListaSelectModel> SelRegistroClienteBloqueiosCredito()
        {
            // Options come from the FatClienteBloqueiCredito enum rather than a query, and nothing
            // is preselected.
            SelRegistroListaFixa<ListaSelectModel> selRegistro = new SelRegistroListaFixa<ListaSelectModel>()
            {
                fChaveTipoString = false,
                fCampoChave = "Valor",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Valor", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false
            };

            return selRegistro.SelRegistroDadosMocados(EnumExtension.ObterOpcoesSelectDeEnum<FatClienteBloqueiCredito>(), new List<string> { "Valor", "Descricao" }, selRegistro);
        }
        /// <summary>
        /// Monta o seletor dos bloqueios de cliente a crédito, em um select/dropdown
        /// </summary>
        /// <returns>SelRegistroListaFixa</returns>
        public SelRegistroListaFixa<SelRegistroListaFixaModel> SelRegistroClienteBloqueiosCredito(string selecionados)
        {
            // Uses the same enum options as the parameterless overload, converted to
            // SelRegistroListaFixaModel with Valor mapped to codigo and Descricao to descricao.
            // The given keys are preselected.
            SelRegistroListaFixa<SelRegistroListaFixaModel> selRegistro = new SelRegistroListaFixa<SelRegistroListaFixaModel>()
            {
                fChaveTipoString = false,
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = selecionados
            };

            return selRegistro.SelRegistroDadosMocados(EnumExtension.ObterOpcoesSelectDeEnum<FatClienteBloqueiCredito>().ConvertAll(
                x => new SelRegistroListaFixaModel
                {
                    codigo = x.Valor,
                    descricao = x.Descricao
                }),
            new List<string>
            {
                "codigo", "descricao"
            },
            selRegistro);
        }

        /// <summary>
        /// Atualiza o segmento padrão do cliente (ou segmento 2)
        /// </summary>
        public void AtualizaSegmentoFatCliente(int segmento, int cliente, IDbTransaction? dbTransaction = null)
        {
            // Sets SEGMENTO_PADRAO without any condition. Passing the caller's transaction makes
            // the update commit or roll back with the caller's other work.
            DbContext.Execute(@"UPDATE FAT_CLIENTE SET SEGMENTO_PADRAO = :segmento WHERE CLIENTE = :cliente",
                new 
                { 
                    segmento = segmento, 
                    cliente = cliente 
                },
                dbTransaction);
        }


        /// <summary>
        /// Atualiza o SEGMENTO_PADRAO na FAT_CLIENTE mediante ao IN
        /// </summary>
        public void AtualizaSegmentoFatCliente(int segmento, int cliente, int? segmentoNovo, IDbTransaction? dbTransaction = null)
        {
            // Changes the segment only while the client's current SEGMENTO_PADRAO equals segmento.
            // Example: segmento 3 and segmentoNovo 5 move a client on 3 to 5 and leave a client on
            // 4 unchanged.
            DbContext.Execute(@"UPDATE FAT_CLIENTE SET SEGMENTO_PADRAO = :segmentoNovo WHERE CLIENTE = :cliente and SEGMENTO_PADRAO = :segmento",
                new
                {
                   segmento = segmento,
                   cliente = cliente,
                   segmentoNovo = segmentoNovo
                },
                dbTransaction);
        }

        public string ObterTipoTransacaoOficina(int cliente)
        {
            return this.DbContext.ExecuteScalar<string>(@"select TIPO_TRANSACAO_OFICINA from FAT_CLIENTE where CLIENTE = :cliente ",
                                                       new { cliente = cliente });
        }

        /// <summary>
        /// Obtem o desconto padrão do cliente
        /// </summary>
        /// <param name="codigoCliente">Codigo do Cliente</param>
        /// <returns>Desconto do Cliente</returns>
        public decimal ObterDescontoCliente(int codigoCliente)
        {

            // PCT_DESCONTO is aliased Codigo so it lands in TipoGenericoModel.Codigo as text.
            string padrao = $@"
                        SELECT PCT_DESCONTO Codigo
                        FROM FAT_CLIENTE
                        WHERE CLIENTE = {codigoCliente}
                        ";

            decimal desconto;
            // No row, a null value, or text that does not parse all give zero. decimal.TryParse
            // uses the current culture, so the text's decimal separator must match it.
            if (!decimal.TryParse(Conexao.GetInstance().Obter<TipoGenericoModel?>(padrao, true)?.Codigo, out desconto))
                return Decimal.Zero;

            return desconto;
        }

        /// <summary>
        /// Obtem os dados relacionados ao limite de crédito do cliente
        /// </summary>
        /// <param name="codigoCliente">Código do Cliente</param>
        public ObterLimiteClienteModel ObterLimiteCliente(int codigoCliente)
        {
            // The left joins keep the client even without a legal-person or natural-person row;
            // Cgc or Cpf is null when its row is missing. LimiteGrupo is null when the subquery
            // finds no group row.
            string padrao = @$"
                            SELECT C.CLIENTE Cliente, 
                                   C.FISJUR Fisjur, 
                                   C.SITUACAO_CREDITO SituacaoCredito, 
                                   C.BLOQUEIO_CREDITO BloqueioCredito, 
                                   C.LIMITE_CREDITO LimiteCredito, 
                                   J.CGC Cgc, 
                                   F.CPF Cpf, 
                                   C.CATEGORIA Categoria, 
                                   C.CLIENTE_ESTRANGEIRO ClienteEstrangeiro, 
                                   (Select LIMITE_CREDITO from FAT_GRUPO_CLIENTE 
                                     where GRUPO_CLIENTE = C.GRUPO_CLIENTE) LimiteGrupo 
                              FROM FAT_CLIENTE                    C 
                              LEFT OUTER JOIN FAT_PESSOA_JURIDICA J ON (C.CLIENTE = J.CLIENTE) 
                              LEFT OUTER JOIN FAT_PESSOA_FISICA   F ON (C.CLIENTE = F.CLIENTE) 
                             WHERE C.CLIENTE = {codigoCliente}
                            ";

            return Conexao.GetInstance().Obter<ObterLimiteClienteModel>(padrao, false);
        }

        /// <summary>
        /// consulta de fat_cliente com transportadora
        /// </summary>
        public SelRegistro SelRegistroTransportadora(SelRegistroWmsFatCliente pFiltro)
        {
            // Lists only clients flagged TRANSPORTADORA = 'S', in code order, with single choice.
            return new SelRegistro()
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoChave = "Cód",
                fCampoDescricao = "Nome",
                Colunas = new string[] { "Cód", "Nome" },
                fCommandText = @"SELECT CLIENTE, NOME from FAT_CLIENTE
                                            where TRANSPORTADORA = 'S'
                                            order by CLIENTE",
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados,
            };
        }

        /// <summary>
        /// Static, so no module instance is needed. It lists clients whose CLIFOR is A or F, sorted
        /// by name, and allows multiple choice.
        /// </summary>
        public static SelRegistro SelRegistroUltimoFornecedor(BuscaSelRegistro pFiltro)
        {
            return new SelRegistro()
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoChave = "Cód",
                fCampoDescricao = "Nome",
                Colunas = new string[] { "Cód", "Nome" },
                fCommandText = @"SELECT CLIENTE, NOME from FAT_CLIENTE
                                            where CLIFOR in ('A', 'F')
                                            order by NOME",
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados,
            };
        }

        public DadosClienteVipModel ObterDadosClienteVip(int cliente, System.Data.IDbTransaction? transaction = null)
        {
            // Aliases match the DadosClienteVipModel property names. The optional transaction lets
            // the read run within the caller's transaction.
            var sql = @"SELECT CLIENTE Cliente,
                               NOME Nome, 
                               DDD_TELEFONE DDDTelefone,
                               TELEFONE Telefone,
                               DDD_CELULAR DDDCelular,
                               CELULAR Celular,
                               TIPOCLI Tipocli, 
                               CLIENTE_VIP ClienteVip,
                               USU_INDICOU_VIP UsuIndicouVip,
                               DDD_FAX DDDFax,
                               FAX Fax
                        FROM FAT_CLIENTE WHERE CLIENTE = :cliente";

            return DbContext.Obter<DadosClienteVipModel>(sql, new { cliente = cliente }, transaction);
        }

        public void VerificaClienteLGPD(int empresa, int revenda, int cliente, string tipoAtendimento)
        {
            // A null or empty tipoAtendimento skips the check entirely.
            if (!string.IsNullOrEmpty(tipoAtendimento))
            {
                // tipoAtendimento is placed in the SQL as a column name, which a bind parameter
                // cannot supply. It is therefore limited to a letter or underscore followed by
                // letters, digits and underscores; anything else throws ArgumentException before
                // any query runs.
                if (!Regex.IsMatch(tipoAtendimento, "^[A-Za-z_][A-Za-z0-9_]*$"))
                {
                    throw new ArgumentException("Tipo de atendimento inválido.", nameof(tipoAtendimento));
                }

                // Only the row for this client, Empresa and Revenda with DIREITO_ESQUECIMENTO =
                // 'S' is read, and a null in the chosen column counts as 'S'.
                var sql = $@" select coalesce({tipoAtendimento}, 'S')
                                   from FAT_CLIENTE_LGPD
                                  where EMPRESA = {empresa}
                                    and REVENDA = {revenda}
                                    and CLIENTE = {cliente}
                                    and DIREITO_ESQUECIMENTO = 'S' ";

                var clienteLGPD = this.DbContext.ObterScalar<char>(sql);
                // Only an explicit 'N' blocks the client; any other value lets the method return
                // normally.
                if (clienteLGPD == 'N')
                {
                    throw new BeltaroException("Cliente bloqueado conforme Função 832 (LGPD) em Faturamento - Manutenção Clientes - Cadastro de Clientes, aba [Dados Adicionais], botão [LGPD].");
                }
            }
        }

        /// <summary>
        /// Obtém o tipo de pessoa do cliente
        /// </summary>
        /// <param name="cliente">código do cliente</param>
        public TipoPessoaEnum ObterTipoPessoa(int cliente)
        {
            var sql = @"select FISJUR from FAT_CLIENTE where CLIENTE = :cliente ";
            
            var tipoPessoa = this.DbContext.ExecuteScalar<string>(sql, new { cliente = cliente });

            // Any FISJUR value that matches neither O nor F, null included, is treated as J.
            if (tipoPessoa == TipoPessoaEnum.Outras.ObterDescricao())
            {
                return TipoPessoaEnum.Outras;
            }
            else if (tipoPessoa == TipoPessoaEnum.Fisica.ObterDescricao())
            {
                return TipoPessoaEnum.Fisica;
            }

            return TipoPessoaEnum.Juridica;
        }

        /// <summary>
        /// Obtem o estado do cliente
        /// </summary>
        /// <param name="cliente">Codigo do Cliente</param>
        public string? ObterUf(int cliente)
        {
            // An ENDERECO_COBRANCA of 1 or null selects UF_ENTREGA, and any other value selects
            // UF_COBRANCA. Example: ENDERECO_COBRANCA 2 returns UF_COBRANCA.
            string sql = @" Select   Case when COALESCE(ENDERECO_COBRANCA, 1) = 1
                                                then UF_ENTREGA
                                                else UF_COBRANCA end
                                    From FAT_CLIENTE 
                                    Where CLIENTE = :cliente";
            
            return DbContext.ObterScalar<string>(sql, new { cliente = cliente });
        }
    }
}
