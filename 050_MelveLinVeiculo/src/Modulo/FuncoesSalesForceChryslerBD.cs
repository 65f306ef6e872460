/*
 * Writes a vehicle proposal's sales events into outbound staging tables (CHR_SALES_ATENDIMENTO,
 * CHR_SALES_ESTOQUE, CHR_SALES_ENTREGA, or REN_SALES_ESTOQUE when isRenault is set), and each new
 * row or update carries STATUS_ENVIO 'P'. SalesChrAtualizaPedido reads the proposal's vehicle and
 * contact. It stops early for vehicles that ObterNovoUsado does not report as 'N', picks a status
 * UPDATE from GetSqlUpdateCHRSalesStatus and hands everything to AtualizaCHRSalesAtendimento,
 * which reloads customer data, rewrites the attendance row and may record a stock event. A stock
 * event passes through VerificaOperacaoVeiculo, then AlimentaEstoque and BuscaEstoqueVeiculo build
 * the row, SetaSituacaoStatusEstoque labels it and IncluirEstoque inserts it.
 * SalesChrAtualizaEntrega does the same for delivery rows, and the optional transaction argument
 * is passed down to most queries so one caller can group them.
 */
namespace MelveLin.Veiculo.Modulo
{
    using System;
    using System.Data;
    using System.Linq;
    using MelveLin.DTO.Models.Veiculo;
    using MelveLin.Fabrica.Chrysler.Model;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using System.Diagnostics;
    using MelveLin.ExceptionManager;
    using MelveLin.Utils.CNPComponentes;
    using MelveLin.Fabrica.Renault.Modulo;
    using MelveLin.Faturamento;
    using MelveLin.DTO.Models.Faturamento;
    using MelveLin.DTO.Models.Venda.Proposta;

    /// <summary>
    /// Every query runs through the DbContext inherited from BaseModulo, so all methods of one
    /// instance share that context and its current transaction.
    /// </summary>
    public class FuncoesSalesForceChryslerBD : BaseModulo
    {
        /// <summary>
        /// Situacao values that SetaSituacaoStatusEstoque writes into a stock row; each operation
        /// pairs one of these with one of the Status values below.
        /// </summary>
        public const string EstoqueSituacaoTransito = "In Transit";
        public const string EstoqueSituacaoEstoque = "Stock";
        public const string EstoqueSituacaoCliente = "Customer";
        public const string EstoqueSituacaoFaturado = "Billed";
        /// <summary>
        /// Same text as EstoqueStatusDevolvido; SetaSituacaoStatusEstoque writes the literal
        /// "99999" into both fields instead of reading these two constants.
        /// </summary>
        public const string EstoqueSituacaoDevolvido = "99999";

        /// <summary>
        /// Status values for stock rows; EstoqueStatusFaturado and EstoqueSituacaoFaturado hold the
        /// same text but go into different columns.
        /// </summary>
        public const string EstoqueStatusFaturado = "Billed";
        public const string EstoqueStatusDisponivel = "Available";
        public const string EstoqueStatusBloqueado = "Blocked";
        public const string EstoqueStatusReservado = "Reserved";
        public const string EstoqueStatusProposta = "Proposal";
        public const string EstoqueStatusPedido = "Order";
        public const string EstoqueStatusEntregue = "Delivered";
        public const string EstoqueStatusDevolvido = "99999";

        /// <summary>
        /// Attendance status texts for CHR_SALES_ATENDIMENTO.STATUS; of these, the class references
        /// AtendimentoCancelado, AtendimentoProcessado, AtendimentoPedido and AtendimentoProposta,
        /// each through GetSqlUpdateCHRSalesStatus.
        /// </summary>
        public const string AtendimentoPendente = "Pending DMS";
        public const string AtendimentoRecebido = "Got By DMS";
        public const string AtendimentoProcessado = "Processed";
        public const string AtendimentoPedido = "Order";
        public const string AtendimentoProposta = "Proposal";
        public const string AtendimentoFaturado = "Billed";
        public const string AtendimentoEntregue = "Delivered";
        public const string AtendimentoCancelado = "Canceled";
        public const string AtendimentoNotaCancelada = "Canceled Invoice";

        /// <summary>
        /// Delivery status used by SalesChrAlimentaEntrega whenever the delivery agenda situation
        /// is anything other than "E".
        /// </summary>
        public const string EntregaPendente = "Pending";

        /// <summary>
        /// The context goes straight to BaseModulo; helper modules that take a context, such as
        /// VeiVeiculoModulo, receive this same instance.
        /// </summary>
        public FuncoesSalesForceChryslerBD(IMelveLinDbContext dbContext = null) : base(dbContext)
        {

        }

        /// <summary>
        /// Maps a proposal operation to an attendance status and delegates the write. Only
        /// Cancela_Pedido, Processando, Sair_de_Processando_Para_Cancelar, Faz_Pedido and
        /// Gerando_Proposta pick an UPDATE here; for any other operation sqlComando stays an empty
        /// string, and AtualizaCHRSalesAtendimento builds its own SQL where it needs one.
        /// </summary>
        public void SalesChrAtualizaPedido(int empresa, int revenda, int proposta, OperacaoPedido operacao, IDbTransaction transaction = null)
        {
            // Built on this.DbContext so the new/used lookup below runs on the same context and is
            // given the same transaction.
            var veiVeiculoModulo = new VeiVeiculoModulo(this.DbContext);

            var parametroPesquisa = new { Empresa = empresa, Revenda = revenda, Proposta = proposta };
            var sqlComando = "";

            var query = @"select PROP.VEICULO, 
                                          CAC.CLIENTE, 
                                          CAC.CONTATO 
                                     from VEI_PROPOSTA PROP, 
                                          CAC_CONTATO CAC 
                                    where PROP.EMPRESA  = CAC.EMPRESA 
                                      and PROP.REVENDA  = CAC.REVENDA 
                                      and PROP.CONTATO  = CAC.CONTATO 
                                      and PROP.EMPRESA  = :Empresa
                                      and PROP.REVENDA  = :Revenda
                                      and PROP.PROPOSTA = :Proposta";

            // Joins the proposal to CAC_CONTATO on empresa, revenda and contato to get the vehicle
            // code, the client id used later for customer lookups, and the contact number that
            // Faz_Pedido stores as the order number.
            var resultPropostaContato = DbContext.Obter<VeiPropostaContatoModel>(query, parametroPesquisa, transaction);

            // Every operation except Sair_de_Processando_Para_Cancelar is filtered by the vehicle:
            // a proposal with no vehicle, or one whose ObterNovoUsado is not 'N', returns here and
            // nothing is written. For example, Faz_Pedido on a proposal whose vehicle reports 'U'
            // does no database write; Sair_de_Processando_Para_Cancelar skips both checks and goes
            // on even with no vehicle.
            if (operacao != OperacaoPedido.Sair_de_Processando_Para_Cancelar)
            {
                if (string.IsNullOrEmpty(resultPropostaContato.Veiculo))
                {
                    return;
                }
                else if (veiVeiculoModulo.ObterNovoUsado(empresa, resultPropostaContato.Veiculo, transaction) != 'N')
                {
                    return;
                }
            }

            // These ifs are independent rather than chained, but operacao holds a single value so
            // at most one assigns sqlComando; Processando and Sair_de_Processando_Para_Cancelar
            // both produce the Processed status.
            if(operacao == OperacaoPedido.Cancela_Pedido)
            {
                sqlComando = this.GetSqlUpdateCHRSalesStatus(FuncoesSalesForceChryslerBD.AtendimentoCancelado);
            }
            if (operacao == OperacaoPedido.Sair_de_Processando_Para_Cancelar || operacao == OperacaoPedido.Processando)
            {
                sqlComando = this.GetSqlUpdateCHRSalesStatus(FuncoesSalesForceChryslerBD.AtendimentoProcessado);
            }

            if (operacao == OperacaoPedido.Faz_Pedido)
             {
                // The isPedido form also sets NUMERO_PEDIDO and DTA_PEDIDO, with the proposal
                // contact number passed as the Contato argument.
                sqlComando = this.GetSqlUpdateCHRSalesStatus(FuncoesSalesForceChryslerBD.AtendimentoPedido, true, resultPropostaContato.Contato);
            }

            if (operacao == OperacaoPedido.Gerando_Proposta)
            {
                sqlComando = this.GetSqlUpdateCHRSalesStatus(FuncoesSalesForceChryslerBD.AtendimentoProposta);
            }
           
            // The selected UPDATE text travels as a plain string; the customer, client and contact
            // from the query above travel in resultPropostaContato so the next method need not
            // repeat that lookup.
            AtualizaCHRSalesAtendimento(empresa, revenda, proposta, operacao, resultPropostaContato, sqlComando, transaction);
        }

        /// <summary>
        /// Runs inside the caller's transaction when one is given, otherwise opens its own and
        /// commits or rolls it back at the end. All work sits in one block that runs only for
        /// Sair_de_Processando_Para_Cancelar, Processando and Faz_Faturamento; for other operations
        /// the method does nothing but commit a transaction it opened itself.
        /// </summary>
        public void AtualizaCHRSalesAtendimento(int Empresa, int Revenda, int Proposta, OperacaoPedido operacao, VeiPropostaContatoModel resultPropostaContato, string sqlComando, IDbTransaction outerTransaction = null)
        {
            // Ownership is decided here: the method commits or rolls back only when
            // outerTransaction was null, so a caller that passes its own transaction keeps control
            // of the final commit.
            var transaction = outerTransaction ?? DbContext.BeginTrasaction();

            // These locals stay null or empty unless a branch below fills them; capaFaturamento in
            // particular is filled only for Faz_Faturamento, which is why it is later read with ?.
            // .
            PropostaCapaModel capaFaturamento = null;
            FatClienteModel dadosCliente = null;
            FatPessoaUnificadaModel cliFisJur = null;
            var tel = "";
            var telCom = "";
            var cel = "";
            var parametroPesquisa = new { Empresa = Empresa, Revenda = Revenda, Proposta = Proposta };

            try
            {
                // Guard for the whole body; customer data is reloaded for these three operations
                // so the attendance row gets the current name, address and phones.
                if (operacao == OperacaoPedido.Sair_de_Processando_Para_Cancelar
                 || operacao == OperacaoPedido.Processando
                 || operacao == OperacaoPedido.Faz_Faturamento)
                {
                    // Both lookups use the client id from the proposal contact; dadosCliente comes
                    // from FAT_CLIENTE and cliFisJur from the natural/legal person union in
                    // ObterClienteFisJur.
                    dadosCliente = BuscaDadosCliente(resultPropostaContato.Cliente, transaction);
                    cliFisJur = this.ObterClienteFisJur(resultPropostaContato.Cliente, transaction);

                    // The consent flag is kept only when its character code is 78; any other
                    // stored value, including none, is replaced by 'Y' before being written to
                    // RECEBER_CONTATO.
                    if ((int?)dadosCliente.AceitaContatado != 78) { dadosCliente.AceitaContatado = 'Y'; }

                    // Phones are area code and number joined as text with no separator, for
                    // example DDD 11 and number 912345678 give "11912345678".
                    tel = dadosCliente.DDDTelefone.ToString() + dadosCliente.Telefone.ToString();
                    cel = dadosCliente.DDDCelular.ToString() + dadosCliente.Celular.ToString();
                    telCom = cliFisJur.DddComercial.ToString() + cliFisJur.TelefoneComercial.ToString();

                    string cpfCnpj;
                    string razCrt;

                    cpfCnpj = "";
                    razCrt = "";

                    // Only billing needs the invoice header; the other two operations leave
                    // capaFaturamento null.
                    if (operacao == OperacaoPedido.Faz_Faturamento)
                    {
                        var query = @"select FMC.NUMERO_NOTA_FISCAL, 
                                                      FMC.SERIE_NOTA_FISCAL, 
                                                      FMC.DTA_DOCUMENTO, 
                                                      FMC.TOT_NOTA_FISCAL 
                                                 from VEI_PROPOSTA VP, 
                                                      FAT_MOVIMENTO_CAPA FMC 
                                                where VP.EMPRESA  = FMC.EMPRESA 
                                                  and VP.REVENDA  = FMC.REVENDA 
                                                  and VP.CONTATO  = FMC.CONTATO 
                                                  and VP.EMPRESA  = :Empresa
                                                  and VP.REVENDA  = :Revenda
                                                  and VP.PROPOSTA = :Proposta";

                        // Joins the proposal to FAT_MOVIMENTO_CAPA on empresa, revenda and contato
                        // to read invoice number, series, document date and total for this
                        // proposal.
                        capaFaturamento = DbContext.Obter<PropostaCapaModel>(query, parametroPesquisa, transaction);
                    }
                    // TIPO is 'F' only for rows that come from FAT_PESSOA_FISICA in
                    // ObterClienteFisJur, so only those customers get this attendance update;
                    // clients found as 'J' skip this whole branch.
                    if (cliFisJur.Tipo == 'F')
                    {
                        sqlComando = @"update CHR_SALES_ATENDIMENTO
                                        set CPF_CNPJ             = :CpfCnpj,
                                            NOME                 = :Nome,
                                            SOBRENOME            = :Sobrenome,
                                            NOME_EMPRESA         = :NomeEmpresa,
                                            INSCRICAO_MUNICIPAL  = :InscricaoMunicipal,
                                            EMAIL                = :Email,
                                            RUA                  = :Rua,
                                            NUMERO               = :Numero,
                                            COMPLEMENTO          = :Complemento,
                                            BAIRRO               = :Bairro,
                                            CIDADE               = :Cidade,
                                            UF                   = :UF,
                                            CEP                  = :CEP,
                                            TELEFONE_RESIDENCIAL = :TelefoneResidencial,
                                            TELEFONE_COMERCIAL   = :TelefoneComercial,
                                            TELEFONE_CELULAR     = :TelefoneCelular,
                                            FAX                  = :Fax,
                                            SEXO                 = :Sexo,
                                            ESTADO_CIVIL         = :EstadoCivil,
                                            DTA_NASCIMENTO       = :DtaNascimento,
                                            RECEBER_CONTATO      = :ReceberContato,";

                        // Invoice columns are added to the SET list only for billing, so for
                        // Processando the invoice parameters below are bound but not used in the
                        // statement.
                        if (operacao == OperacaoPedido.Faz_Faturamento)
                        {
                            sqlComando += @" NUMERO_NOTA_FISCAL   = :NumeroNotaFiscal, 
                                         VALOR_NOTA_FISCAL    = :ValorNotaFiscal, 
                                         SERIE_NOTA_FISCAL    = :SerieNotaFiscal, 
                                         DATA_NOTA_FISCAL     = :DtaNotaFiscal, ";
                        }

                        sqlComando += @" DTA_FUNDACAO = :DTA_FUNDACAO 
                                     where COD_CONCESSIONARIA = :CodConcessionaria
                                       and NUMERO_PROPOSTA = :Proposta";

                        // Parameters bind to the :names in sqlComando by property name; extra
                        // properties that the text does not reference, such as the invoice fields
                        // outside billing, have no placeholder to fill.
                        DbContext.Execute(
                        sqlComando,
                        new
                        {
                            CpfCnpj = cliFisJur.CpfCnpj,
                            Nome = dadosCliente.Nome,
                            Sobrenome = dadosCliente.Nome.Split(' ')[1],
                            NomeEmpresa = "",
                            InscricaoMunicipal = cliFisJur.InscricaoMunicipal,
                            Email = dadosCliente.EMailCasa,
                            Rua = dadosCliente.LogradouroEntrega,
                            Numero = dadosCliente.NumeroEntrega,
                            Complemento = dadosCliente.ComplementoEntrega,
                            Bairro = dadosCliente.BairroEntrega,
                            Cidade = dadosCliente.MunicipioEntrega,
                            UF = dadosCliente.UfEntrega,
                            CEP = dadosCliente.CepEntrega,
                            TelefoneResidencial = tel,
                            TelefoneComercial = telCom,
                            TelefoneCelular = cel,
                            Fax = dadosCliente.Fax,
                            Sexo = cliFisJur.Sexo,
                            EstadoCivil = cliFisJur.EstadoCivil,
                            DtaNascimento = cliFisJur.DtaNascimento,
                            ReceberContato = dadosCliente.AceitaContatado,
                            NumeroNotaFiscal = capaFaturamento?.NumeroNotaFiscal,
                            ValorNotaFiscal = capaFaturamento?.TotNotaFiscal,
                            SerieNotaFiscal = capaFaturamento?.SerieNotaFiscal,
                            DtaNotaFiscal = capaFaturamento?.DtaDocumento,
                            CodConcessionaria = BuscaNumeroDN(Empresa, Revenda, false, transaction), Proposta
                        }, 
                        transaction);
                    
                        string novoStatus = @"update CHR_SALES_ATENDIMENTO 
                                                           set METODO = 'A'
                                                               STATUS_ENVIO = 'P'";

                        if (operacao == OperacaoPedido.Faz_Faturamento){ novoStatus += @" STATUS = 'Billed'"; };

                        DbContext.Execute(novoStatus, null, transaction);

                        if (operacao == OperacaoPedido.Faz_Devolucao)
                        {
                            var query = @"select VV.CHASSI 
                                                           from VEI_PROPOSTA VP, VEI_VEICULO VV 
                                                          where VP.EMPRESA_VEICULO = VV.EMPRESA 
                                                            and VP.VEICULO  = VV.VEICULO 
                                                            and VP.EMPRESA  = :Empresa
                                                            and VP.REVENDA  = :Revenda
                                                            and VP.PROPOSTA = :Proposta";

                            razCrt = DbContext.ObterScalar<string>(query, parametroPesquisa, transaction);

                            query = @"select VV.VEICULO 
                                                from VEI_VEICULO VV, 
                                                     CHR_SALES_ATENDIMENTO CSA, 
                                                     CHR_PARAMETROS CP 
                                               where CP.EMPRESA = :Empresa
                                                 and CP.REVENDA = :Revenda
                                                 and CP.EMPRESA = VV.EMPRESA 
                                                 and CP.REVENDA = VV.REVENDA_ORIGEM 
                                                 and CSA.CHASSI = VV.CHASSI 
                                                 and CSA.COD_CONCESSIONARIA = CP.NUMERO_DN 
                                                 and CSA.NUMERO_PROPOSTA =  :Proposta";

                            cpfCnpj = DbContext.ObterScalar<string>(query, parametroPesquisa, transaction);

                            sqlComando = @"update CHR_SALES_ATENDIMENTO 
                                         set CHASSI = :chassi
                                         STATUS_ENVIO  = 'P'";
                        }

                        DateTime? DtaEntrega = null;

                        if (operacao == OperacaoPedido.Faz_Entrega)
                        {
                            var query = @"select VAE.DTA_ENTREGA_REAL 
                                                        from VEI_AGENDA_ENTREGA VAE 
                                                       where VAE.DTA_ENTREGA_REAL is not null 
                                                         and VAE.EMPRESA  = :Empresa
                                                         and VAE.REVENDA  = :Revenda
                                                         and VAE.PROPOSTA = :Proposta";

                            DtaEntrega = DbContext.ObterScalar<DateTime>(query, parametroPesquisa, transaction);

                            sqlComando = @"update CHR_SALES_ATENDIMENTO 
                                                 set DATA_ENTREGA = :DtaEntrega, 
                                                     STATUS       = 'Delivered',
                                                     STATUS_ENVIO = 'P'";
                        }

                        sqlComando += @" where COD_CONCESSIONARIA = :numeroDN
                                        and NUMERO_PROPOSTA = :Proposta";

                        DbContext.Execute(sqlComando, new
                        {
                            numeroDN = BuscaNumeroDN(Empresa, Revenda),
                            Proposta = Proposta,
                            chassi = razCrt,
                            DtaEntrega = DtaEntrega,
                            Sysdate = DateTime.Now,
                            CpfCnpj = resultPropostaContato.Contato
                        }, transaction);
                    }
                    if (operacao == OperacaoPedido.Cancela_Pedido)
                    {
                        LimpaReservaVeiculo(Empresa, cpfCnpj, ref sqlComando, transaction);

                        BuscaRevendaOrigem(Empresa, cpfCnpj, transaction);

                        this.AtualizaEstoque(Empresa, Revenda, cpfCnpj, OperacaoEstoque.EstoqueDisponivel, transaction);
                    }
                    if (operacao == OperacaoPedido.Faz_Faturamento)
                    {
                        // Billing also records a FaturarVeiculo stock event, which
                        // SetaSituacaoStatusEstoque turns into Situacao "Customer" and Status
                        // "Billed".
                        this.AtualizaEstoque(Empresa, Revenda, cpfCnpj, OperacaoEstoque.FaturarVeiculo, transaction);
                    }
                    if (operacao == OperacaoPedido.Faz_Pedido)
                    {
                        this.AtualizaEstoque(Empresa, Revenda, cpfCnpj, OperacaoEstoque.GeraPedido, transaction);
                    }
                    if (operacao == OperacaoPedido.Gerando_Proposta)
                    {
                        this.AtualizaEstoque(Empresa, Revenda, cpfCnpj, OperacaoEstoque.GeraProposta, transaction);
                    }
                    if (operacao == OperacaoPedido.Faz_Devolucao)
                    {
                        this.AtualizaEstoque(Empresa, Revenda, cpfCnpj, OperacaoEstoque.EstoqueDisponivel, transaction);
                        this.AtualizaEstoque(Empresa, Revenda, cpfCnpj, OperacaoEstoque.EsperandoProposta, transaction);
                    }
                }

                // Commit runs only when this method opened the transaction; with a caller's
                // transaction, the caller commits.
                if (outerTransaction == null)
                {
                    DbContext.CommitTransaction();
                }
            }
            catch
            {
                if (outerTransaction == null)
                {
                    DbContext.RollbackTransaction();
                }
            }
        }

        /// <summary>
        /// Reads the vehicle's REVENDA_ORIGEM for one empresa and vehicle code as an int scalar.
        /// </summary>
        public int BuscaRevendaOrigem(int empresa, string veiculo, IDbTransaction transaction = null)
        {
            var query = @"select REVENDA_ORIGEM 
                                               from VEI_VEICULO 
                                              where EMPRESA = :empresa
                                                and VEICULO = :veiculo";

            return DbContext.ObterScalar<int>(query, new { empresa, veiculo }, transaction);
        }
        /// <summary>
        /// Clears every reservation column on the vehicle and sets RESERVADO to 'N'. The executed
        /// UPDATE text is written back through the ref argument and also returned, so after the
        /// call the caller's sqlComando holds this statement.
        /// </summary>
        public string LimpaReservaVeiculo(int empresa, string veiculo, ref string sqlComando, IDbTransaction transaction = null)
        {
            sqlComando = @" update VEI_VEICULO 
                                      set CLIENTE_RESERVA          = null, 
                                          EMPRESA_VENDEDOR_RESERVA = null, 
                                          REVENDA_VENDEDOR_RESERVA = null, 
                                          VENDEDOR_RESERVA         = null, 
                                          DTA_FIM_RESERVA          = null, 
                                          DTA_RESERVA              = null, 
                                          RESERVADO                = 'N', 
                                          OBSERVACAO_RESERVA       = null 
                                    where EMPRESA = :empresa
                                      and VEICULO = :veiculo";

            DbContext.Execute(sqlComando, new { empresa, veiculo }, transaction);

            return sqlComando;
        }
        /// <summary>
        /// Looks the client up in both the natural-person and legal-person tables and merges them
        /// with a UNION. TIPO is 'F' or 'J' by source table, and columns one table lacks are
        /// returned as null, so a 'J' row has no sex, birth date or work phone and an 'F' row has
        /// no founding date or municipal registration.
        /// </summary>
        public FatPessoaUnificadaModel ObterClienteFisJur(int cliente, IDbTransaction transaction = null)
        {
            var query = @"select 'F' TIPO,
                                                       cast(CPF as varchar(14)) CPF_CGC, 
                                                       SEXO, 
                                                       DTA_NASCIMENTO, 
                                                       ESTADO_CIVIL, 
                                                       DDD_COMERCIAL, 
                                                       TELEFONE_COMERCIAL,
                                                       CARGO,
                                                       VAL_RENDA_MENSAL,
                                                       QTD_DEPENDENTES,
                                                       CLUBE,
                                                       null DTA_FUNDACAO, 
                                                       null INSCRICAO_MUNICIPAL 
                                                  from FAT_PESSOA_FISICA 
                                                 where CLIENTE = :cliente
                                                 union 
                                                select 'J' TIPO, 
                                                       CGC CPF_CGC, 
                                                       null SEXO, 
                                                       null DTA_NASCIMENTO, 
                                                       null ESTADO_CIVIL, 
                                                       null DDD_COMERCIAL, 
                                                       null TELEFONE_COMERCIAL, 
                                                       null CARGO,
                                                       null VAL_RENDA_MENSAL,
                                                       null QTD_DEPENDENTES,
                                                       null CLUBE,
                                                       DTA_FUNDACAO, 
                                                       INSCRICAO_MUNICIPAL
                                                  from FAT_PESSOA_JURIDICA 
                                                 where CLIENTE = :cliente";

            return DbContext.Obter<FatPessoaUnificadaModel>(query, new { cliente }, transaction);
        }

        /// <summary>
        /// Reads a FAT_CLIENTE row's name, contact consent, phones with area codes, home e-mail,
        /// fax and delivery address, which AtualizaCHRSalesAtendimento copies into the attendance
        /// row.
        /// </summary>
        public FatClienteModel BuscaDadosCliente(int cliente, IDbTransaction transaction = null)
        {
            var query = @"select NOME, 
                                                ACEITA_CONTATADO, 
                                                TELEFONE, 
                                                CELULAR, 
                                                DDD_TELEFONE, 
                                                DDD_CELULAR, 
                                                E_MAIL_CASA,
                                                CEP_ENTREGA, 
                                                LOGRADOURO_ENTREGA, 
                                                COMPLEMENTO_ENTREGA, 
                                                UF_ENTREGA, 
                                                BAIRRO_ENTREGA, 
                                                FAX, 
                                                DDD_FAX, 
                                                NOME_PAIS, 
                                                MUNICIPIO_ENTREGA 
                                           from FAT_CLIENTE 
                                          where CLIENTE = :cliente";

            return DbContext.Obter<FatClienteModel>(query, new { cliente }, transaction);
        }

        /// <summary>
        /// Records one stock event for a vehicle: returns silently when VerificaOperacaoVeiculo
        /// refuses the operation, otherwise builds the current stock snapshot, stamps inclusion
        /// time and STATUS_ENVIO 'P', sets Situacao/Status for the operation and inserts a new row.
        /// Example: GeraPedido on an allowed vehicle inserts a row with Situacao "Stock" and Status
        /// "Order".
        /// </summary>
        public void AtualizaEstoque(int Empresa, int Revenda, string veiculo, OperacaoEstoque operacao, IDbTransaction transaction = null)
        {
            if (!this.VerificaOperacaoVeiculo(Empresa, veiculo, operacao, false, transaction)) return;

            var estoque = AlimentaEstoque(Empresa, Revenda, veiculo, false, transaction);

            estoque.DtaInclusao = DateTime.Now;
            estoque.StatusEnvio = 'P';

            SetaSituacaoStatusEstoque(operacao, estoque);

            this.IncluirEstoque(estoque, false, transaction);
        }

        /// <summary>
        /// Decides whether a stock event may be sent. Each flag has its own list of operations
        /// allowed without checks; any other operation is allowed only when VeiculoDisponivelSales
        /// is true. Because of the &amp;&amp; chain, that database lookup runs only for operations
        /// outside the list. Example: without isRenault, GeraPedido for a vehicle whose situation
        /// location is not 'E' returns false, while FaturarVeiculo returns true without a query.
        /// </summary>
        public bool VerificaOperacaoVeiculo(int Empresa, string veiculo, OperacaoEstoque operacao, bool isRenault = false, IDbTransaction transaction = null)
        {
            bool PodeFazer = true;

            // With isRenault, the operations allowed without checks are EstoqueDevolvido,
            // EstoqueTransito, RetirarReservaVenda, Orcamento_Liberado, RetirarReservaProposta,
            // FaturarVeiculo and EstoqueDisponivel.
            if (isRenault)
            {
                if (operacao != OperacaoEstoque.EstoqueDevolvido &&
                    operacao != OperacaoEstoque.EstoqueTransito &&
                    operacao != OperacaoEstoque.RetirarReservaVenda &&
                    operacao != OperacaoEstoque.Orcamento_Liberado &&
                    operacao != OperacaoEstoque.RetirarReservaProposta &&
                    operacao != OperacaoEstoque.FaturarVeiculo &&
                    operacao != OperacaoEstoque.EstoqueDisponivel &&
                    !this.VeiculoDisponivelSales(Empresa, veiculo, transaction))
                {
                    PodeFazer = false;
                }
            }
            else if (operacao != OperacaoEstoque.FaturarVeiculo &&
                     operacao != OperacaoEstoque.EstoqueDevolvido &&
                     operacao != OperacaoEstoque.EstoqueTransito &&
                     operacao != OperacaoEstoque.Orcamento_Bloqueado &&
                     operacao != OperacaoEstoque.BloqueaVeiculo &&
                     !this.VeiculoDisponivelSales(Empresa, veiculo, transaction))
            {
                PodeFazer = false;
            }

            return PodeFazer;
        }

        /// <summary>
        /// Inserts the stock snapshot into REN_SALES_ESTOQUE or CHR_SALES_ESTOQUE, depending on
        /// isRenault. Values bind by property name from VeiEstoqueModel, so each :name in the
        /// chosen statement must match a property of the model.
        /// </summary>
        public void IncluirEstoque(VeiEstoqueModel estoque, bool isRenault = false, IDbTransaction transaction = null)
        {
            var query = "";
            // Holds the target table name so the error message can say which insert failed.
            var localizacaoErro = "";

            if (isRenault)
            {
                localizacaoErro = "REN_SALES_ESTOQUE";

                query = @"insert into REN_SALES_ESTOQUE
                                     (METODO,
                                     NUMERO_DN,
                                     CHASSI,
                                     DATA_INCLUSAO,
                                     STATUS_ENVIO,
                                     MODELO,
                                     VERSAO,
                                     ANO_FABRICACAO,
                                     ANO_MODELO,
                                     COR,
                                     STATUS,
                                     COD_RETORNO,
                                     DES_RETORNO,
                                     DATA_ENTRADA_ESTOQUE,
                                     PRECO,
                                     OPCIONAIS,
                                     DATA_ULTIMA_ATUALIZACAO,
                                     VALIDADE_RESERVA)
                                     values
                                    (:Metodo,
                                     :CodConcessionaria,
                                     :Chassi,
                                     :DtaInclusao,
                                     :StatusEnvio,
                                     :Modelo,
                                     :Versao,
                                     :AnoFabricacao,
                                     :AnoModelo,
                                     :Cor,
                                     :Status,
                                     :CodRetorno,
                                     :DesRetorno,
                                     :DtaEntrada,
                                     :Valor,
                                     :Opcionais,
                                     :DtaUltimaAtualizacao,
                                     :DtaFimReserva)";
            }
            else
            {
                localizacaoErro = "CHR_SALES_ESTOQUE";

                query = @"insert into CHR_SALES_ESTOQUE 
                                            (COD_CONCESSIONARIA,
                                            CHASSI,
                                            DTA_INCLUSAO,
                                            STATUS_ENVIO,
                                            MARCA,
                                            MODELO,
                                            DESCRICAO,
                                            OPCIONAIS,
                                            VALOR,
                                            TIPO_ESTOQUE,
                                            ANO_FABRICACAO,
                                            ANO_MODELO,
                                            COR_INTERNA,
                                            COR_EXTERNA,
                                            COMBUSTIVEL,
                                            MVS,
                                            PROCEDENCIA,
                                            PLACA,
                                            ACESSORIOS,
                                            SITUACAO,
                                            STATUS,
                                            DTA_ENT_ESTOQUE,
                                            DTA_VENDA,
                                            COD_RETORNO,
                                            DES_RETORNO)
                                            values
                                            (:CodConcessionaria,
                                            :Chassi,
                                            :DtaInclusao,
                                            :StatusEnvio,
                                            :Marca,
                                            :Modelo,
                                            :Descricao,
                                            :Opcionais,
                                            :Valor,
                                            :TipoEstoque,
                                            :AnoFabricacao,
                                            :AnoModelo,
                                            :CorInterna,
                                            :CorExterna,
                                            :Combustivel,
                                            :MVS,
                                            :Procedencia,
                                            :Placa,
                                            :Acessorios,
                                            :Situacao,
                                            :Status,
                                            :DtaEntEstoque,
                                            :DtaVenda,
                                            :CodRetorno,
                                            :DesRetorno)";
            }
            // Any failure of the insert is replaced by a BeltaroException with code 500 that names
            // the table; the original exception is not passed along, and the StackTrace built here
            // is the current one.
            try
            {
                DbContext.Execute(query, estoque, transaction);
            }
            catch
            {
                throw new BeltaroException("Não foi possível inserir o registro na tabela " + localizacaoErro + ".", new StackTrace(true), 500);
            }
        }

        /// <summary>
        /// Fixed mapping from stock operation to the Situacao/Status pair. Operations not listed,
        /// such as RetirarReservaVenda, leave both fields as they were loaded by
        /// BuscaEstoqueVeiculo, where Situacao is the vehicle's own VEI_VEICULO.SITUACAO code.
        /// </summary>
        public static void SetaSituacaoStatusEstoque(OperacaoEstoque operacao, VeiEstoqueModel estoque)
        {
            // In transit still counts as Available, so the vehicle can be offered before it
            // arrives.
            if (operacao == OperacaoEstoque.EstoqueTransito) { estoque.Situacao = FuncoesSalesForceChryslerBD.EstoqueSituacaoTransito; estoque.Status = FuncoesSalesForceChryslerBD.EstoqueStatusDisponivel; };
            if (operacao == OperacaoEstoque.EstoqueDisponivel) { estoque.Situacao = FuncoesSalesForceChryslerBD.EstoqueSituacaoEstoque; estoque.Status = FuncoesSalesForceChryslerBD.EstoqueStatusDisponivel; };
            if (operacao == OperacaoEstoque.BloqueaVeiculo) { estoque.Situacao = FuncoesSalesForceChryslerBD.EstoqueSituacaoEstoque; estoque.Status = FuncoesSalesForceChryslerBD.EstoqueStatusBloqueado; };
            if (operacao == OperacaoEstoque.FaturarVeiculo) { estoque.Situacao = FuncoesSalesForceChryslerBD.EstoqueSituacaoCliente; estoque.Status = FuncoesSalesForceChryslerBD.EstoqueStatusFaturado; };
            // EsperandoProposta and GeraProposta both keep Situacao "Stock" and differ only in
            // Status, "Reserved" versus "Proposal".
            if (operacao == OperacaoEstoque.EsperandoProposta) { estoque.Situacao = FuncoesSalesForceChryslerBD.EstoqueSituacaoEstoque; estoque.Status = FuncoesSalesForceChryslerBD.EstoqueStatusReservado; };
            if (operacao == OperacaoEstoque.GeraProposta) { estoque.Situacao = FuncoesSalesForceChryslerBD.EstoqueSituacaoEstoque; estoque.Status = FuncoesSalesForceChryslerBD.EstoqueStatusProposta; };
            if (operacao == OperacaoEstoque.Orcamento_Bloqueado) { estoque.Situacao = FuncoesSalesForceChryslerBD.EstoqueSituacaoEstoque; estoque.Status = FuncoesSalesForceChryslerBD.EstoqueStatusBloqueado; };
            // Returned vehicles get "99999" in both fields, the same text held by
            // EstoqueSituacaoDevolvido and EstoqueStatusDevolvido.
            if (operacao == OperacaoEstoque.EstoqueDevolvido) { estoque.Situacao = "99999"; estoque.Status = "99999"; };
            if (operacao == OperacaoEstoque.GeraPedido) { estoque.Situacao = FuncoesSalesForceChryslerBD.EstoqueSituacaoEstoque; estoque.Status = FuncoesSalesForceChryslerBD.EstoqueStatusPedido; };
        }

        /// <summary>
        /// Builds a stock row from the vehicle: loads stock parameters for the empresa/revenda,
        /// reads the vehicle snapshot, fills the fields each target table needs, then sets dealer
        /// code and sale price. The returned model has no inclusion time, send status or
        /// Situacao/Status yet; AtualizaEstoque sets those.
        /// </summary>
        public VeiEstoqueModel AlimentaEstoque(int Empresa, int Revenda, string veiculo, bool isRenault = false, IDbTransaction transaction = null)
        {
            var veiCompartilhadoModulo = new VeiculoCompartilhadoModulo();
            var parametrosModulo = new VeiParametroModulo();
            var parametros = parametrosModulo.BuscaParametrosEstoque(Empresa, Revenda, isRenault);

            // The snapshot query uses inner joins, so every later field access relies on this
            // vehicle having rows in every joined table.
            var estoque = BuscaEstoqueVeiculo(Empresa, veiculo, isRenault, transaction);

            if (isRenault)
            {
                var salesForce = new SalesForce();

                char? opc = null;

                if (parametros.EnvioOpcionaisSalesForce != null)
                {
                    opc = 'C';
                }
                else
                {
                    opc = parametros.EnvioOpcionaisSalesForce;
                }

                //necessário alterar o campo Versao para quando vier os opcinais na placa o sistema soubesse setar como versão os opcionais
                if (string.IsNullOrWhiteSpace(estoque.VersaoRenault))
                {
                    estoque.Versao = estoque.Modelo;
                }
                else
                {
                    estoque.Versao = estoque.VersaoRenault;
                }

                if (opc != 'C')
                {
                    estoque.Opcionais = salesForce.RetornaOpcionais(Empresa, estoque.Chassi, estoque.Modelo, opc);
                }
            }
            else
            {
                // Stock type and origin come from NOVO_USADO: 'N' gives "VN"/"NOVO", any other
                // value, including none, gives "VU"/"USADO".
                if (estoque.NovoUsado == 'N')
                {
                    estoque.TipoEstoque = "VN";
                    estoque.Procedencia = "NOVO";
                }
                else
                {
                    estoque.TipoEstoque = "VU";
                    estoque.Procedencia = "USADO";
                }
            }

            // CodConcessionaria feeds both inserts; for isRenault it is read through
            // RenParametroModulo, otherwise from CHR_PARAMETROS.
            estoque.CodConcessionaria = BuscaNumeroDN(Empresa, Revenda, isRenault, transaction);


            // Parameter and vehicle are loaded into veiCompartilhadoModulo before
            // CalculoValorVenda is called on the same instance.
            veiCompartilhadoModulo.LerParametro(Empresa, Revenda);
            veiCompartilhadoModulo.LerVeiculo(Empresa, veiculo, true);

            // The price is computed for the current time, using the stock parameters'
            // ValVeiculoCR, with the two 'S' flags turned into the edition-price and package-price
            // options.
            estoque.Valor = veiCompartilhadoModulo.CalculoValorVenda(
                Empresa, Revenda, parametros.ValVeiculoCR, veiculo, DateTime.Now,
                parametros.UtilizaPrecoEdicao == 'S', parametros.UtilizaPrecoPacote == 'S');

            return estoque;
        }
        /// <summary>
        /// Reads one vehicle's stock snapshot by empresa and vehicle code, joining
        /// OFI_FICHA_SEGUIMENTO by chassis, VEI_COR and VEI_MODELO. Without isRenault it also joins
        /// family, brand and fuel for description fields. Column aliases set the model property
        /// names, so renaming an alias changes which property is filled.
        /// </summary>
        public VeiEstoqueModel BuscaEstoqueVeiculo(int empresa, string veiculo, bool isRenault = false, IDbTransaction transaction = null)
        {
            var query = @"select 
                                       VEI.CHASSI Chassi,
                                       VEI.MODELO Modelo,
                                       VEI.VERSAO_RENAULT VersaoRenault,
                                       VEI.DTA_VENDA DtaVenda,
                                       VEI.COR Cor,
                                       VEI.DTA_FAT_FABRICA DtaEntrada,
                                       VEI.OPCIONAIS Opcionais,
                                       VEI.DTA_FIM_RESERVA DtaFimReserva,
                                       VEI.NOVO_USADO NovoUsado,
                                       VEI.SITUACAO Situacao,
                                       FIC.PLACA Placa,
                                       FIC.ANO_FABRICACAO AnoFabricao,
                                       FIC.ANO_MODELO AnoModelo,
                                       COR.DES_COR DesCor,
                                       MOD.DES_MODELO DesModelo ";

            // Select list, FROM list and WHERE clause are built in three matching steps on the
            // same flag; changing one step without the other two yields columns or aliases that
            // are not joined.
            if (!isRenault)
            {
                query += @",FAM.DES_FAMILIA DesFamilia,
                                 MAR.NOME_MARCA NomeMarca,
                                 COMB.DES_COMBUSTIVEL DesCombustivel ";
            }

            query += " from VEI_VEICULO VEI, OFI_FICHA_SEGUIMENTO FIC, VEI_COR COR, VEI_MODELO MOD";

            if (!isRenault)
            {
                query += ", GER_MARCA MAR, VEI_FAMILIA FAM, VEI_COMBUSTIVEL COMB";
            }

            query += @" where VEI.CHASSI      = FIC.CHASSI
                                   and VEI.COR         = COR.COR
                                   and VEI.EMPRESA     = MOD.EMPRESA
                                   and VEI.MODELO      = MOD.MODELO ";

            if (!isRenault)
            {
                query += @" and MOD.EMPRESA     = FAM.EMPRESA
                                   and MOD.FAMILIA     = FAM.FAMILIA
                                   and FAM.MARCA       = MAR.MARCA
                                   and FIC.COMBUSTIVEL = COMB.COMBUSTIVEL ";
            }

            // The empresa/veiculo filter comes last so it follows the join conditions of whichever
            // variant was built.
            query += @"and VEI.EMPRESA     = :empresa
                            and VEI.VEICULO     = :veiculo";

            return DbContext.Obter<VeiEstoqueModel>(query, new { empresa, veiculo }, transaction);
        }

        /// <summary>
        /// A vehicle counts as available only when its situation in VEI_SITUACAO has LOCALIZACAO
        /// 'E'; any other value gives false.
        /// </summary>
        public bool VeiculoDisponivelSales(int empresa, string veiculo, IDbTransaction transaction = null)
        {
            var query = @"select VS.LOCALIZACAO 
                                              from VEI_VEICULO VV, 
                                                   VEI_SITUACAO VS 
                                             where VV.EMPRESA  = VS.EMPRESA 
                                               and VV.SITUACAO = VS.SITUACAO 
                                               and VV.EMPRESA = :empresa
                                               and VV.VEICULO = :veiculo";

            var localizacao = DbContext.ObterScalar<char>(query, new { empresa, veiculo }, transaction);

            return localizacao == 'E' ? true : false;
        }

        /// <summary>
        /// Builds an UPDATE for CHR_SALES_ATENDIMENTO that sets STATUS_ENVIO 'P' and writes status
        /// into the SQL text as a quoted literal, so status must not contain a quote; the
        /// Atendimento constants meet this. The statement has no WHERE clause of its own.
        /// </summary>
        public string GetSqlUpdateCHRSalesStatus(string status, bool isPedido = false, long Contato = 0)
        {
            string sqlCHRSalesAtendimento = @"update CHR_SALES_ATENDIMENTO 
                                             set STATUS_ENVIO = 'P',
                                                 STATUS       = '" + status + "'";

            // The order form replaces the statement and adds bind placeholders :Contato and
            // :DtaPedido; the Contato argument of this method does not appear in the returned
            // text, so whoever runs the statement has to supply those values.
            if (isPedido)
            {
                sqlCHRSalesAtendimento = @"update CHR_SALES_ATENDIMENTO 
                                        set NUMERO_PEDIDO = :Contato,
                                            DTA_PEDIDO    = :DtaPedido,
                                            STATUS_ENVIO  = 'P',
                                            STATUS        = '" + status + "'";
            }

            return (sqlCHRSalesAtendimento);
        }
        /// <summary>
        /// Returns the dealer code for one empresa/revenda: with isRenault from RenParametroModulo,
        /// which is not given the transaction, otherwise NUMERO_DN from CHR_PARAMETROS in the given
        /// transaction.
        /// </summary>
        public string BuscaNumeroDN(int empresa, int revenda, bool isRenault = false, IDbTransaction transaction = null)
        {
            if (isRenault)
            {
                return new RenParametroModulo().BuscaNumeroDN(empresa, revenda, false);
            }

            var query = @"select NUMERO_DN 
                                     from CHR_PARAMETROS 
                                    where EMPRESA = :empresa
                                      and REVENDA = :revenda";

            return DbContext.ObterScalar<string>(query, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Queues a delivery record for a proposal. The model is filled from the delivery agenda,
        /// stamped with the current time and STATUS_ENVIO "P", then inserted. When the proposal has
        /// no agenda row with a real delivery date, the model keeps no dealer code and
        /// SalesChrIncluirEntrega throws code 412.
        /// </summary>
        public void SalesChrAtualizaEntrega(int empresa, int revenda, int proposta, IDbTransaction transaction = null)
        {
            var entrega = new EntregaModel();

            SalesChrAlimentaEntrega(ref entrega, empresa, revenda, proposta, transaction);

            entrega.DtaInclusao = DateTime.Now;
            entrega.StatusEnvio = "P";

            SalesChrIncluirEntrega(entrega, transaction);
        }

        /// <summary>
        /// Fills entrega from one query joining delivery agenda, proposal, vehicle and
        /// CHR_PARAMETROS. If no row comes back the model is left unchanged.
        /// </summary>
        public void SalesChrAlimentaEntrega(ref EntregaModel entrega, int empresa, int revenda, int proposta, IDbTransaction transaction = null)
        {
            AuxiliarModel auxiliar;

            var query = @"SELECT CP.NUMERO_DN NumeroDN,
                                       VV.CHASSI Chassi,
                                       VAE.DTA_ENTREGA_REAL DtaEntregaReal,
                                       VAE.OBSERVACAO Observacao,
                                       VAE.SITUACAO Situacao
                                FROM VEI_AGENDA_ENTREGA VAE,
                                     VEI_PROPOSTA VP,
                                     VEI_VEICULO VV,
                                     CHR_PARAMETROS CP
                              WHERE VP.EMPRESA   = VAE.EMPRESA
                                AND VP.REVENDA   = VAE.REVENDA
                                AND VAE.EMPRESA  = VP.EMPRESA
                                AND VAE.REVENDA  = VP.REVENDA
                                AND VAE.PROPOSTA = VP.PROPOSTA
                                AND VP.EMPRESA   = VV.EMPRESA
                                AND VP.VEICULO   = VV.VEICULO
                                AND VAE.DTA_ENTREGA_REAL IS NOT NULL
                                AND VAE.EMPRESA  = :empresa
                                AND VAE.REVENDA  = :revenda
                                AND VAE.PROPOSTA = :proposta";

            // The query keeps only agenda rows with DTA_ENTREGA_REAL set, which is why .Value on
            // that date below cannot hit a null.
            auxiliar = DbContext.Obter<AuxiliarModel>(query, new { empresa, revenda, proposta }, transaction);

            if (auxiliar != null)
            {
                entrega.CodConcessionaria = auxiliar.NumeroDN;
                entrega.Chassi = auxiliar.Chassi;
                entrega.DtaEntrega = auxiliar.DtaEntregaReal.Value;

                // Observations are capped at 255 characters: a 300-character note keeps its first
                // 255, and a null or empty note becomes "".
                if (!string.IsNullOrEmpty(auxiliar.Observacao))
                {
                    if (auxiliar.Observacao.Length > 255)
                    {
                        entrega.Observacoes = auxiliar.Observacao.Substring(0, 255);
                    }
                    else
                    {
                        entrega.Observacoes = auxiliar.Observacao;
                    }
                }
                else
                {
                    entrega.Observacoes = "";
                }

                // Agenda situation "E" maps to "Delivered"; any other situation maps to
                // EntregaPendente ("Pending").
                if (auxiliar.Situacao.Equals("E"))
                {
                    entrega.StatusEntrega = "Delivered";
                }
                else
                {
                    entrega.StatusEntrega = FuncoesSalesForceChryslerBD.EntregaPendente;
                }
            }
        }

        /// <summary>
        /// Inserts one CHR_SALES_ENTREGA row. A missing dealer code throws BeltaroException 412
        /// before any SQL runs, which is how a proposal without parameters or without a completed
        /// delivery is reported.
        /// </summary>
        public void SalesChrIncluirEntrega(EntregaModel entrega, IDbTransaction transaction = null)
        {

            if (string.IsNullOrEmpty(entrega.CodConcessionaria))
            {
                throw new BeltaroException("Parâmetros do Fábrica Chrysler não cadastrado.", null, 412);
            }

            // The database kind selects the date-literal dialect that CNPUtils.DataHoraPSql uses
            // for the two dates.
            var banco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            // The two dates are absent here because they go into the SQL text itself; every other
            // value is a bind parameter.
            var parametros = new
            {
                CodConcessionaria = entrega.CodConcessionaria,
                Chassi = entrega.Chassi,
                StatusEnvio = entrega.StatusEnvio,
                Observacoes = entrega.Observacoes,
                StatusEntrega = entrega.StatusEntrega,
                CodRetorno = entrega.CodRetorno,
                DesRetorno = entrega.DesRetorno
            };

            // The interpolation puts inclusion and delivery times into the statement text as
            // database-specific date expressions, while the remaining columns use :name parameters
            // from the object above.
            string query = $@"INSERT INTO CHR_SALES_ENTREGA 
                                             (COD_CONCESSIONARIA,
                                              CHASSI,
                                              DTA_INCLUSAO,
                                              DTA_ENTREGA,
                                              STATUS_ENVIO,
                                              OBSERVACOES,
                                              STATUS_ENTREGA,
                                              COD_RETORNO,
                                              DES_RETORNO)
                                             VALUES 
                                             (:CodConcessionaria,
                                              :Chassi,
                                              {CNPUtils.DataHoraPSql(entrega.DtaInclusao, banco)},
                                              {CNPUtils.DataHoraPSql(entrega.DtaEntrega, banco)},
                                              :StatusEnvio,
                                              :Observacoes,
                                              :StatusEntrega,
                                              :CodRetorno,
                                              :DesRetorno)";

            DbContext.Execute(query, parametros, transaction);
        }

    }
}
