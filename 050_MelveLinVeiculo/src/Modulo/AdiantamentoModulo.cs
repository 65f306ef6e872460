/*
 * Finds advance-type financial titles (AD, CH, CT) that a customer can spend as payment, works out
 * how much of each is still free, and checks a chosen amount against a purchase total. All
 * per-request state lives in Variaveis. AtualizaVariaveis fills it from the payment condition, the
 * financial parameters and any payments already picked, and each of those goes through
 * AdicionarPagamentoUtilizado. SelecionarAdiantamentos and ValorDisponivelAdiantamento then query
 * FIN_TITULO, skip what was already picked, and take the title value minus the amounts paid, used
 * and committed. ValorDisponivelAdiantamento also registers the payment it measured, so repeated
 * calls on one instance build on each other.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Net;

using Dapper;

using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.DTO.Results.Veiculo;
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using System.Diagnostics;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Responses;
using MelveLin.DTO.Models.VeiculoCompartilhado;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Holds one selection session in Variaveis, so an instance should be used for one customer and
    /// condition at a time. The query helpers read the title type and the in-memory used lists from
    /// that state rather than from their arguments.
    /// </summary>
    public class AdiantamentoModulo : BaseModulo
    {
        /// <summary>
        /// Shared by every method here: ATipo sets the TIPO filter in every title query, and the
        /// JaUtilizados strings and AdJaUtilizadosLista carry which advances the current request
        /// has already used.
        /// </summary>
        public AdiantamentoVariaveisModel Variaveis { get; set; }

        /// <summary>
        /// Starts with an empty model so that ValorDisponivelAdiantamento and
        /// AdicionarPagamentoUtilizado can write into Variaveis without a prior AtualizaVariaveis
        /// call.
        /// </summary>
        public AdiantamentoModulo()
        {
            this.Variaveis = new AdiantamentoVariaveisModel();
        }

        /// <summary>
        /// Leaves Variaveis to AtualizaVariaveis, which builds a new model and reads the database,
        /// so this constructor throws when the condition or the financial parameters are not found.
        /// </summary>
        public AdiantamentoModulo(AdiantamentoRequest Filtros)
        {
            this.AtualizaVariaveis(Filtros);
        }

        /// <summary>
        /// The answer comes entirely from FuncoesGerais.PermissaoFuncao for this user and the fixed
        /// function code; nothing here checks the customer.
        /// </summary>
        public bool PodeUsarAdiantamentoDeOutroCliente(int Usuario)
        {
            FuncoesGerais cFG = new FuncoesGerais();
            return cFG.PermissaoFuncao(Usuario, 769);
        }

        /// <summary>
        /// Replaces Variaveis wholesale, so used lists and values from any earlier call on this
        /// instance are dropped before the new request is loaded.
        /// </summary>
        public void AtualizaVariaveis(AdiantamentoRequest Filtros)
        {
            try
            {
                this.Variaveis = new AdiantamentoVariaveisModel();
                this.Variaveis.Empresa = Filtros.Empresa;
                this.Variaveis.Revenda = Filtros.Revenda;
                this.Variaveis.Cliente = Filtros.Cliente;
                this.Variaveis.NrCondicao = Filtros.Condicao;
                this.Variaveis.NrContato = Filtros.Contato;
                this.Variaveis.ValPagamento = Filtros.ValPagamento;
                Int32 _pOrigemCondicao;
                Char _pTipoPagamento;
                // A missing condition throws inside this call; the catch at the end of the method
                // rewraps any failure with a generic message and keeps the original message as
                // detail.
                this.ObterDadosCondicaoPagamento(Filtros.Empresa, Filtros.Condicao, out _pOrigemCondicao, out _pTipoPagamento);
                // Maps the condition's payment type letter to the title type used in
                // FIN_TITULO.TIPO. Any other letter leaves ATipo unset, and then no branch of the
                // per-type switches below applies.
                switch (_pTipoPagamento)
                {
                    case 'A':
                        this.Variaveis.ATipo = "AD";
                        break;
                    case 'H':
                        this.Variaveis.ATipo = "CH";
                        break;
                    case 'R':
                        this.Variaveis.ATipo = "CT";
                        break;
                }

                this.Variaveis.OrigemCondicao = _pOrigemCondicao;
                // Only advances get a pagar/receber filter. SelecionarAdiantamentos adds the
                // PAGAR_RECEBER clause only when ATipo is AD and this value is not empty.
                this.Variaveis.PagarReceber = this.Variaveis.ATipo == "AD" ? "P" : "";
                Char _pUsaAdiantamentoIgualPag;
                Char _pUsaAdOutrasrevendas;

                // Both flags are compared later with 'S'. UsaAdiantamentoIgualPag can limit titles
                // to the condition's origin, and UsaAdOutrasrevendas picks the WHERE branch in
                // SelecionarAdiantamentos.
                this.ObterParametrosFinanceiro(Filtros.Empresa, Filtros.Revenda, out _pUsaAdiantamentoIgualPag, out _pUsaAdOutrasrevendas);
                this.Variaveis.UsaAdiantamentoIgualPag = _pUsaAdiantamentoIgualPag;
                this.Variaveis.UsaAdOutrasrevendas = _pUsaAdOutrasrevendas;

                if (Filtros.Pagamentos != null)
                {
                    // Keeps only request payments that carry an Adiantamento of the same type as
                    // this condition. For example, when ATipo is "CH", AD payments in the list are
                    // ignored. ATipo must already be set for this filter to match anything.
                    var _pagamentos = Filtros.Pagamentos.Where(x => x.Adiantamento != null).Select(x => x).ToList().Where(x => x.Adiantamento.Tipo == Variaveis.ATipo).Select(x => x).ToList();
                    foreach (var p in _pagamentos)
                    {
                        // Payments are registered in request order, so any NumeroPagamento filled
                        // in by AdicionarPagamentoUtilizado follows their position in this list.
                        this.AdicionarPagamentoUtilizado(p);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Adiantamento erro ao preparar dados.", ex.Message, new StackTrace(true));
            }
        }

        /// <summary>
        /// Lists proposals that still have open payable titles for one return type, with their
        /// aggregated balances and pending expenses, and then attaches each proposal's expense
        /// accounts.
        /// </summary>
        public List<AdiantamentoFIResponse> ListaAdiantamentoFI(ListaAdiantamentoFIRequest Payload)
        {
            VeiRetornoContaModulo contaModulo = new VeiRetornoContaModulo();
            List<AdiantamentoFIResponse> dados = null;
            // FTP is pre-grouped per title so that several payments on one title don't multiply
            // its row before the SUM. ValAdiantamento and ValBaixar are the open balance, and
            // Retorno subtracts the pending expenses (DES rows whose SITUACAO is not 'B' or is
            // null). Example: titles of 1000 and 500 with 200 paid on the first give 1300, and
            // pending expenses of 300 give a Retorno of 1000. With no DES row, DESPESAS_PENDENTES
            // is null, and SQL arithmetic then yields a null Retorno. A null NEGOCIACAO_FINAL
            // falls back to negotiation 1 in every join.
            string cSql = @"select PRO.EMPRESA Empresa, 
                    PRO.REVENDA Revenda, 
                    TIP.DES_TIPO_RETORNO DesTipoRetorno, 
                    PAG.NEGOCIACAO Negociacao,
                    PRO.PROPOSTA Proposta, 
                    coalesce(VEI.NUMERO_NOTA_NFSAIDA, VEI.NUMERO_NOTA_VENDA_DIRETA) Nota,
                    PAG.VAL_NOTA ValNota,
                    CLI.NOME Nome, 
                    VEI.TIPO_VENDA TipoVenda, 
                    VEI.NOVO_USADO NovoUsado,
                    SUM(TIT.VAL_TITULO - COALESCE(FTP.VAL_PAGAMENTO,0))  ValAdiantamento,
                    SUM(TIT.VAL_TITULO - COALESCE(FTP.VAL_PAGAMENTO,0)) ValBaixar,
                    DES.DESPESAS_PENDENTES Despesas,
                    SUM(TIT.VAL_TITULO - COALESCE(FTP.VAL_PAGAMENTO,0))-DES.DESPESAS_PENDENTES Retorno
                from FIN_TITULO TIT
                inner join (select EMPRESA, CONDICAO, DES_CONDICAO, TIPO_RETORNO    
                            from FAT_CONDICAO_PAGAMENTO) FCP
                    on (FCP.EMPRESA  = TIT.EMPRESA and FCP.CONDICAO = TIT.CONDICAO_PAGAMENTO) 
                left outer join (select EMPRESA, REVENDA, CONTATO, OPERACAO, NUMERO_NOTA_FISCAL,
                                    TIPO_TRANSACAO, TOT_NOTA_FISCAL, VALDESCONTO, STATUS 
                                from FAT_MOVIMENTO_CAPA) FMC
                    on (FMC.EMPRESA  = TIT.EMPRESA and FMC.REVENDA  = TIT.REVENDA and FMC.OPERACAO = TIT.OPERACAO)
                left outer join (select P.EMPRESA, P.REVENDA, P.PROPOSTA, P.CONTATO, P.NEGOCIACAO_FINAL, P.TIPO_VENDA, P.VEICULO, C.CLIENTE
                                    from VEI_PROPOSTA P
                                    inner join CAC_CONTATO C
                                    on (C.EMPRESA = P.EMPRESA and C.REVENDA = P.REVENDA and C.CONTATO = P.CONTATO)) PRO
                    on ((PRO.EMPRESA = FMC.EMPRESA and PRO.REVENDA  = FMC.REVENDA and PRO.CONTATO  = FMC.CONTATO) 
                        or (PRO.EMPRESA = TIT.EMPRESA and PRO.REVENDA  = TIT.REVENDA and PRO.PROPOSTA = TIT.PROPOSTA_AD))
                left outer join (select VRC.EMPRESA, VRC.REVENDA, VRC.PROPOSTA, VRC.NEGOCIACAO, VRC.TIPO_LCTO, SUM(VRC.VALOR) DESPESAS_TOTAIS, 
                SUM(CASE WHEN VRC.SITUACAO <> 'B' OR VRC.SITUACAO IS NULL THEN VRC.VALOR ELSE 0 END)  DESPESAS_PENDENTES
                                    from VEI_RETORNO_CONTA VRC
                                    INNER JOIN VEI_RETORNO VR
                                    ON (VRC.EMPRESA = VR.EMPRESA AND VRC.REVENDA = VR.REVENDA AND VRC.PROPOSTA = VR.PROPOSTA
                                    AND VRC.NEGOCIACAO = VR.NEGOCIACAO AND VRC.SEQUENCIA = VR.SEQUENCIA)
                                    WHERE VR.TIPO_RETORNO = :TipoRetorno
                                    group by VRC.EMPRESA, VRC.REVENDA, VRC.PROPOSTA, VRC.NEGOCIACAO, VRC.TIPO_LCTO) DES
                    on (DES.EMPRESA    = PRO.EMPRESA and DES.REVENDA    = PRO.REVENDA
                        and DES.PROPOSTA   = PRO.PROPOSTA and DES.NEGOCIACAO = COALESCE(PRO.NEGOCIACAO_FINAL,1)
                        and DES.TIPO_LCTO  = 'D') 
                left outer join (select EMPRESA, REVENDA, PROPOSTA, NEGOCIACAO, SUM(VAL_PAGAMENTO) VAL_NOTA 
                                    from VEI_PAGAMENTO
                                    group by EMPRESA, REVENDA, PROPOSTA, NEGOCIACAO) PAG
                    on (PAG.EMPRESA   = PRO.EMPRESA and PAG.REVENDA    = PRO.REVENDA
                        and PAG.PROPOSTA   = PRO.PROPOSTA and PAG.NEGOCIACAO = COALESCE(PRO.NEGOCIACAO_FINAL,1))
                inner join (select CLIENTE, NOME 
                                from FAT_CLIENTE) CLI
                    on (CLI.CLIENTE = PRO.CLIENTE)
                left outer join (select EMPRESA, VEICULO, NOVO_USADO, TIPO_VENDA, NUMERO_NOTA_NFSAIDA, NUMERO_NOTA_VENDA_DIRETA
                                    from VEI_VEICULO) VEI
                    on (VEI.EMPRESA = PRO.EMPRESA and VEI.VEICULO = PRO.VEICULO)
                inner join (select EMPRESA, REVENDA, PROPOSTA, NEGOCIACAO, TIPO_RETORNO, CLIENTE from VEI_RETORNO
				            group by EMPRESA, REVENDA, PROPOSTA, NEGOCIACAO, TIPO_RETORNO, CLIENTE) RET
                    on (RET.EMPRESA      = PRO.EMPRESA and RET.REVENDA      = PRO.REVENDA
                        and RET.PROPOSTA     = PRO.PROPOSTA and RET.NEGOCIACAO   = coalesce(PRO.NEGOCIACAO_FINAL,1)
                        and RET.TIPO_RETORNO = FCP.TIPO_RETORNO)
                inner join VEI_TIPO_RETORNO TIP
                    on (TIP.EMPRESA      = RET.EMPRESA and TIP.TIPO_RETORNO = RET.TIPO_RETORNO)
                LEFT join (select EMPRESA, REVENDA, TITULO, DUPLICATA, CLIENTE, TIPO, SUM(VAL_PAGAMENTO) VAL_PAGAMENTO FROM FIN_TITULO_PAGAMENTO
                GROUP BY EMPRESA, REVENDA, TITULO, DUPLICATA, CLIENTE, TIPO) FTP
                ON (FTP.EMPRESA = TIT.EMPRESA AND FTP.REVENDA = TIT.REVENDA AND FTP.TITULO = TIT.TITULO AND FTP.DUPLICATA = TIT.DUPLICATA
                AND FTP.CLIENTE = TIT.CLIENTE AND FTP.TIPO = TIT.TIPO)
                where TIT.EMPRESA       = :Empresa
                    and TIT.REVENDA       = :Revenda
                    and TIT.PAGAR_RECEBER = 'P'
                    and (TIT.STATUS        = 'EM' OR TIT.STATUS = 'PP')
                    and FCP.TIPO_RETORNO  = :TipoRetorno    ";

            // The optional filter is appended after the WHERE text, which ends with spaces, so the
            // added "and" joins cleanly. It has to come before the GROUP BY added next.
            if(Payload.FornecedorFI != null)
                cSql += @"and RET.CLIENTE      = :FornecedorFI ";

            // The grouping columns must cover every non-aggregated select column. Adding a column
            // to the select list needs a matching entry here.
            cSql += @"group by PRO.EMPRESA, PRO.REVENDA,PAG.NEGOCIACAO , PRO.PROPOSTA, TIP.DES_TIPO_RETORNO, 
	                        PRO.NEGOCIACAO_FINAL, VEI.NOVO_USADO, VEI.TIPO_VENDA, CLI.NOME, 
	                        VEI.NUMERO_NOTA_NFSAIDA, PAG.VAL_NOTA, DES.DESPESAS_TOTAIS, DES.DESPESAS_PENDENTES,
	                        VEI.NUMERO_NOTA_VENDA_DIRETA";
                        
            // The named parameters (:Empresa, :Revenda, :TipoRetorno and, when present,
            // :FornecedorFI) are expected to be bound from Payload's properties of the same names.
            dados = this.DbContext.ObterLista<AdiantamentoFIResponse>(cSql, Payload);

            // Runs one extra query per returned row. TipoLcto "D" matches the DES filter, so the
            // attached accounts are the same kind of expense that the Despesas column sums.
            foreach (AdiantamentoFIResponse f in dados)
            {
                f.Contas = contaModulo.ObterListaVeiRetornoConta(new VeiRetornoContaBaseModel 
                { 
                    Empresa = f.Empresa,
                    Revenda = f.Revenda,
                    Negociacao = f.Negociacao,
                    Proposta = f.Proposta,
                    TipoLcto = "D"
                });
            }

            return dados;
        }

        /// <summary>
        /// Records a payment as used in this session. The payment goes into Pagamentos and its key
        /// into the exclusion string for the current type. For AD, a structured copy also goes into
        /// AdJaUtilizadosLista.
        /// </summary>
        public void AdicionarPagamentoUtilizado(CondicaoPagamentoModel Pagamento)
        {
            if (this.Variaveis.Pagamentos == null)
            {
                this.Variaveis.Pagamentos = new List<CondicaoPagamentoModel>();
            }

            this.Variaveis.Pagamentos.Add(Pagamento);

            // The separator stays empty for the first key, so the string grows as a quoted list
            // such as 'x','y' that can go straight into a SQL NOT IN (...).
            var cAux = "";

            switch (this.Variaveis.ATipo)
            {
                case "AD":
                    // The AD key joins RevendaTitulo, Cliente, Titulo and Duplicata with no
                    // separator. For example, revenda 2, cliente 55, título 100 and duplicata "A"
                    // give '255100A'. Single quotes inside Duplicata are doubled so the key stays
                    // one SQL literal.
                    if (!this.Variaveis.AdJaUtilizados.IsEmpty() && this.Variaveis.AdJaUtilizados.Length > 0) cAux = ",";
                    this.Variaveis.AdJaUtilizados += $"{cAux}'{Pagamento.Adiantamento.RevendaTitulo}{Pagamento.Adiantamento.Cliente}{Pagamento.Adiantamento.Titulo}{Pagamento.Adiantamento.Duplicata?.Replace("'", "''")}'";

                    // A missing or zero NumeroPagamento becomes the payment's 1-based position in
                    // Pagamentos; for example, the third payment added gets 3. JaGravado later
                    // uses this number to find the saved row.
                    if (Pagamento.Adiantamento.NumeroPagamento.GetValueOrDefault(0) == 0)
                        Pagamento.Adiantamento.NumeroPagamento = Variaveis.Pagamentos.Count;
                    
                    // Missing nullable keys become 0 here. ObterVlrUtilizadoTitulo matches these
                    // entries by title and adds their Valor when JaGravado finds no saved
                    // VEI_PAGAMENTO row for them.
                    var _adJaUtilizados = new AdJaUtilizadosListaModel
                    {
                        RevendaTitulo = Pagamento.Adiantamento.RevendaTitulo,
                        Cliente = Pagamento.Adiantamento.Cliente,
                        Titulo = Pagamento.Adiantamento.Titulo,
                        Duplicata = Pagamento.Adiantamento.Duplicata,
                        Valor = Pagamento.ValPagamento,
                        EmpresaPagamento = Pagamento.Adiantamento.EmpresaPagamento.GetValueOrDefault(0),
                        RevendaPagamento = Pagamento.Adiantamento.RevendaPagamento.GetValueOrDefault(0),
                        Proposta = Pagamento.Adiantamento.Proposta.GetValueOrDefault(0),
                        Negociacao = Pagamento.Adiantamento.Negociacao.GetValueOrDefault(0),
                        NumeroPagamento = Pagamento.Adiantamento.NumeroPagamento.GetValueOrDefault()
                    };

                    // The list is created lazily. ObterVlrUtilizadoTitulo treats a null or empty
                    // list as "nothing used in memory".
                    if (this.Variaveis.AdJaUtilizadosLista == null)
                        this.Variaveis.AdJaUtilizadosLista = new List<AdJaUtilizadosListaModel>();

                    this.Variaveis.AdJaUtilizadosLista.Add(_adJaUtilizados);
                    break;
                case "CH":
                    // CH and CT keep only a Titulo+Duplicata key in their strings. They add no
                    // AdJaUtilizadosLista entry, so the in-memory usage sum in
                    // ObterVlrUtilizadoTitulo only ever sees AD payments.
                    if (!this.Variaveis.ChJaUtilizados.IsEmpty() && this.Variaveis.ChJaUtilizados.Length > 0) cAux = ",";
                    this.Variaveis.ChJaUtilizados += $"{cAux}'{Pagamento.Adiantamento.Titulo}{Pagamento.Adiantamento.Duplicata?.Replace("'", "''")}'";
                    break;
                case "CT":
                    if (!this.Variaveis.CtJaUtilizados.IsEmpty() && this.Variaveis.CtJaUtilizados.Length > 0) cAux = ",";
                    this.Variaveis.CtJaUtilizados += $"{cAux}'{Pagamento.Adiantamento.Titulo}{Pagamento.Adiantamento.Duplicata?.Replace("'", "''")}'";
                    break;
            }
        }

        /// <summary>
        /// Collects every problem before raising, so the caller gets all messages at once, passed
        /// to RaiseBeltaroException with HTTP 412 (PreconditionFailed).
        /// </summary>
        private void ValidarInformacoes()
        {
            var exceptions = new ExceptionList();
            if (this.Variaveis.NrCondicao <= 0)
            {
                exceptions.AddMessage("Condição não informada.");
            }

            // When no customer is given, the contact lookup still runs even if the contact was
            // reported missing. ObterClienteContato returns 0 when no contact row exists, so
            // Cliente can stay 0.
            if (this.Variaveis.Cliente == 0)
            {
                if (this.Variaveis.NrContato <= 0)
                {
                    exceptions.AddMessage("Contato não informado.");
                }

                this.Variaveis.Cliente = this.ObterClienteContato(this.Variaveis.Empresa, this.Variaveis.Revenda, this.Variaveis.NrContato);
            }

            // Zero always gets the generic message. A negative value gets the specific change
            // message only for AD conditions; other types get the generic one.
            if (this.Variaveis.ValPagamento <= 0)
            {
                if (this.Variaveis.ValPagamento < 0 && this.Variaveis.ATipo == "AD")
                {
                    exceptions.AddMessage("Condição de adiantamento com valor negativo (troco), não pode selecionar adiantamento.");
                }
                else
                {
                    exceptions.AddMessage("Valor do pagamento não informado.");
                }
            }

            exceptions.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Validates the session, builds one FIN_TITULO query for the customer and type, and
        /// returns each title whose free balance is positive. With retornaAdiantamentosNegativos
        /// set, every title read is returned.
        /// </summary>
        public List<AdiantamentoResult> SelecionarAdiantamentos(bool retornaAdiantamentosNegativos = false)
        {
            // Runs outside the try, so validation errors keep their own status instead of being
            // rewrapped below. It can also fill in Cliente before Cliente is written into the SQL.
            ValidarInformacoes();
            try
            {
                var _adiantamentos = new List<AdiantamentoResult>();
                var cOrigem = "";

                // && binds tighter than ||, so the origin filter applies when the condition has an
                // origin above 0 and either the type is CH or CT or the parameter
                // UsaAdiantamentoIgualPag is 'S'. For example, an AD condition with the parameter
                // 'N' gets no origin filter.
                if ((this.Variaveis.ATipo == "CH" || this.Variaveis.ATipo == "CT") && this.Variaveis.OrigemCondicao > 0
                        || this.Variaveis.UsaAdiantamentoIgualPag == 'S' && this.Variaveis.OrigemCondicao > 0)
                    cOrigem = $" AND FTI.ORIGEM = {this.Variaveis.OrigemCondicao}";

                // Ordem is 1 for any status other than PP and 2 for PP. The final ORDER BY uses
                // it, so PP titles are listed after the others.
                var cSql = $@" SELECT case when FTI.STATUS = 'PP' then 2 else 1 end Ordem,
                                       FTI.EMPRESA,
                                       FTI.REVENDA,
                                       FTI.TITULO,
                                       FTI.DUPLICATA,
                                       FTI.CLIENTE,
                                       FTI.VAL_TITULO ValTitulo,
                                       FIO.ORIGEM,
                                       FIO.DES_ORIGEM DesOrigem,
                                       FTI.STATUS
                                  FROM FIN_TITULO FTI
                                  LEFT OUTER JOIN FIN_ORIGEM FIO ON (FIO.EMPRESA = FTI.EMPRESA AND FIO.REVENDA = FTI.REVENDA AND FIO.ORIGEM  = FTI.ORIGEM)";
                                 
                // In both branches, NOT EXISTS drops titles that already have an active (SITUACAO
                // 'A') VEI_PAGAMENTO row with the same empresa, revenda, título, duplicata, tipo
                // and cliente.
                if (this.Variaveis.UsaAdOutrasrevendas == 'S' && this.Variaveis.ATipo == "AD")
                {
                    cSql = cSql + $@" where FTI.EMPRESA = {this.Variaveis.Empresa}
                                 AND FTI.REVENDA = {this.Variaveis.Revenda}
                                 AND FTI.CLIENTE = {this.Variaveis.Cliente}
                                 AND FTI.TIPO = '{this.Variaveis.ATipo}'
                                 {cOrigem}
                                 AND NOT EXISTS (SELECT PAG.TITULO 
                                                   FROM VEI_PAGAMENTO PAG
                                                  WHERE PAG.EMPRESA = FTI.EMPRESA
                                                    AND PAG.REVENDA = FTI.REVENDA
                                                    AND PAG.TITULO = FTI.TITULO
                                                    AND PAG.DUPLICATA = FTI.DUPLICATA
                                                    AND PAG.TIPO = FTI.TIPO
                                                    AND PAG.CLIENTE = FTI.CLIENTE
                                                    AND PAG.SITUACAO = 'A' )";
                }
                else
                {
                    cSql = cSql + $@" WHERE FTI.EMPRESA = {this.Variaveis.Empresa}
                                 AND FTI.REVENDA = {this.Variaveis.Revenda}
                                 AND FTI.CLIENTE = {this.Variaveis.Cliente}
                                 AND FTI.TIPO = '{this.Variaveis.ATipo}'
                                 {cOrigem} 
                                 AND NOT EXISTS (SELECT PAG.TITULO 
                                                   FROM VEI_PAGAMENTO PAG
                                                  WHERE PAG.EMPRESA = FTI.EMPRESA
                                                    AND PAG.REVENDA = FTI.REVENDA
                                                    AND PAG.TITULO = FTI.TITULO
                                                    AND PAG.DUPLICATA = FTI.DUPLICATA
                                                    AND PAG.TIPO = FTI.TIPO
                                                    AND PAG.CLIENTE = FTI.CLIENTE
                                                    AND PAG.SITUACAO = 'A' )";
                }

                // Cheques and CT titles also accept status PT. Advances accept only EM and PP.
                if (this.Variaveis.ATipo == "CH" || this.Variaveis.ATipo == "CT")
                {
                    cSql = cSql + " AND FTI.STATUS in ('EM','PT', 'PP') ";
                }
                else
                {
                    cSql = cSql + " AND FTI.STATUS in ('EM', 'PP') ";
                }

                //  Controle para percorrer os adiantamentos que ja foram selecionados para evitar acabar o processamento sem terminar de ler os itens selecionados/já utilizados
                var cAux = "";

                // Chooses the exclusion list built by AdicionarPagamentoUtilizado for the current
                // type. It is the same string used for the NOT IN clause below.
                switch (this.Variaveis.ATipo)
                {
                    case "AD":
                        cAux = this.Variaveis.AdJaUtilizados;
                        break;
                    case "CH":
                        cAux = this.Variaveis.ChJaUtilizados;
                        break;
                    case "CT":
                        cAux = this.Variaveis.CtJaUtilizados;
                        break;
                }

                if (!cAux.IsEmpty())
                {
                    // Each engine gets its own concatenation of TITULO and DUPLICATA. DB2 casts
                    // the number to CHAR(10) and trims both parts. Any other engine name leaves
                    // the exclusion out. The list is inlined as already quoted text.
                    switch (Conexao.BancoDados())
                    {
                        case "DB2":
                            cSql = cSql + " AND RTRIM(CAST(FTI.TITULO AS CHAR(10)))||RTRIM(FTI.DUPLICATA) NOT IN (" + cAux + ") ";
                            break;
                        case "ORACLE":
                            cSql = cSql + " AND FTI.TITULO||FTI.DUPLICATA NOT IN (" + cAux + ") ";
                            break;
                        case "SQLSERVER":
                            cSql = cSql + " AND concat(FTI.TITULO,FTI.DUPLICATA) NOT IN (" + cAux + ") ";
                            break;
                    }
                }

                // Only AD titles are limited to one side of pagar/receber, using the value
                // AtualizaVariaveis set.
                if (this.Variaveis.ATipo == "AD" && !this.Variaveis.PagarReceber.IsEmpty())
                {
                    cSql = cSql + " AND FTI.PAGAR_RECEBER = '" + Variaveis.PagarReceber + "' ";
                }

                cSql = cSql + " order by Ordem ";

                // Each row maps onto AdiantamentoFinTituloModel by column name or alias, which is
                // why ValTitulo and DesOrigem are aliased in the select.
                var _dados = Conexao.GetInstance().ObterLista<AdiantamentoFinTituloModel>(cSql);
                foreach (var _adiantamento in _dados)
                {
                    decimal nVal;
                    nVal = 0;

                    // For PP advances the amount already paid is also subtracted. Example: value
                    // 1000, paid 200, used 300, committed 100 gives 400. Other titles skip the
                    // paid part: 1000 - 300 - 100 = 600. Each title costs three or four scalar
                    // queries.
                    if (_adiantamento.Status == "PP" && this.Variaveis.ATipo == "AD")
                    {
                        nVal = _adiantamento.ValTitulo
                                    - this.ObterVlrPagoTitulo(_adiantamento.Empresa, _adiantamento.Revenda, _adiantamento.Titulo, _adiantamento.Cliente, _adiantamento.Duplicata)
                                    - this.ObterVlrUtilizadoTitulo(_adiantamento.Empresa, _adiantamento.Revenda, _adiantamento.Titulo, _adiantamento.Cliente, _adiantamento.Duplicata)
                                    - this.ObterVlrComprometido(_adiantamento.Empresa, _adiantamento.Revenda, _adiantamento.Titulo, _adiantamento.Cliente, _adiantamento.Duplicata);
                    }
                    else
                    {
                        nVal = _adiantamento.ValTitulo
                                    - this.ObterVlrUtilizadoTitulo(_adiantamento.Empresa, _adiantamento.Revenda, _adiantamento.Titulo, _adiantamento.Cliente, _adiantamento.Duplicata)
                                    - this.ObterVlrComprometido(_adiantamento.Empresa, _adiantamento.Revenda, _adiantamento.Titulo, _adiantamento.Cliente, _adiantamento.Duplicata);
                    }
                    // Titles with a zero or negative balance are dropped unless the caller asked
                    // for them. The non-short-circuit | gives the same result as || here because
                    // both sides are plain booleans.
                    if (nVal > 0 | retornaAdiantamentosNegativos)
                    {
                        var _adiantamentoRetorno = new AdiantamentoResult
                        {
                            EmpresaTitulo = _adiantamento.Empresa,
                            RevendaTitulo = _adiantamento.Revenda,
                            Titulo = _adiantamento.Titulo,
                            Duplicata = _adiantamento.Duplicata,
                            Cliente = _adiantamento.Cliente,
                            Tipo = this.Variaveis.ATipo,
                            Valor = nVal,
                            Origem = _adiantamento.Origem,
                            DesOrigem = _adiantamento.DesOrigem
                        };

                        _adiantamentos.Add(_adiantamentoRetorno);
                    }
                }

                return _adiantamentos;
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Falha ao buscar adiantamentos.", ex.Message, new StackTrace(true));
            }
        }

        /// <summary>
        /// Returns the total of FIN_TITULO_PAGAMENTO for one title, with the COALESCE giving 0 when
        /// there are no payments. The TIPO filter comes from Variaveis.ATipo, not from an argument,
        /// so the session type must already be set.
        /// </summary>
        public decimal ObterVlrPagoTitulo(int Empresa, int Revenda, Int64 Titulo, int Cliente, string Duplicata)
        {
            string cSql = "";
            try
            {
                cSql = $@"SELECT COALESCE((SELECT SUM(VAL_PAGAMENTO)
                                            FROM FIN_TITULO_PAGAMENTO
                                            WHERE EMPRESA   = TP.EMPRESA
                                            AND REVENDA   = TP.REVENDA
                                            AND TITULO    = TP.TITULO
                                            AND DUPLICATA = TP.DUPLICATA
                                            AND CLIENTE   = TP.CLIENTE
                                            AND TIPO      = TP.TIPO )
                                            ,0) TOTAL                                         
                            FROM FIN_TITULO TP
                           WHERE TP.EMPRESA   = {Empresa}
                             AND TP.REVENDA   = {Revenda}
                             AND TP.TITULO    = {Titulo}
                             AND TP.CLIENTE   = {Cliente}
                             AND TP.DUPLICATA = '{Duplicata?.Replace("'", "''")}'
                             AND TP.TIPO      = '{this.Variaveis.ATipo?.Replace("'", "''")}'";

                return Conexao.GetInstance().GetScalar<decimal>(cSql);
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Falha ao calcular valor pago do título.", ex.Message, null, null, cSql);
            }
        }

        /// <summary>
        /// Sums VEI_PAGAMENTO amounts that point at this title from proposals not in situation 7, 8
        /// or 9, whose negotiation is not marked 'R' and whose payment situation is N or A. It then
        /// adds unsaved in-memory AD usage. A proposal is excluded from the sum only when Proposta
        /// is above 0 and ConsiderarProposta is false.
        /// </summary>
        public decimal ObterVlrUtilizadoTitulo(int Empresa, int Revenda, Int64 Titulo, int Cliente, string Duplicata, long Proposta = -1, bool ConsiderarProposta = true)
        {
            string cSql = "";
            try
            {
                cSql = $@"SELECT COALESCE((SELECT SUM(VP.VAL_PAGAMENTO)
                                            FROM VEI_PAGAMENTO VP
                                           INNER JOIN VEI_PROPOSTA PP ON (PP.EMPRESA = VP.EMPRESA AND PP.REVENDA = VP.REVENDA AND PP.PROPOSTA = VP.PROPOSTA)
                                           INNER JOIN VEI_NEGOCIACAO VN ON (VP.EMPRESA = VN.EMPRESA AND VP.REVENDA = VN.REVENDA AND VP.PROPOSTA = VN.PROPOSTA AND VP.NEGOCIACAO = VN.NEGOCIACAO)
                                           WHERE VP.EMPRESA = TP.EMPRESA
                                             AND VP.REVENDA_TITULO = TP.REVENDA
                                             AND VP.TITULO = TP.TITULO
                                             AND VP.DUPLICATA = TP.DUPLICATA
                                             AND VP.CLIENTE = TP.CLIENTE
                                             AND VP.TIPO = TP.TIPO
                                             AND VN.APR_GERENCIAL NOT IN ('R')
                                             AND VP.SITUACAO IN ('N','A')
                                             AND PP.SITUACAO NOT IN ('7','8','9')
                                             {(Proposta > 0 && !ConsiderarProposta ? $" and PP.PROPOSTA <> {Proposta} " : "")}
                                            ),0) TOTAL
                            FROM FIN_TITULO TP              
                           WHERE TP.EMPRESA   = {Empresa}
                             AND TP.REVENDA   = {Revenda}
                             AND TP.TITULO    = {Titulo}
                             AND TP.CLIENTE   = {Cliente}
                             AND TP.DUPLICATA = '{Duplicata?.Replace("'", "''")}'
                             AND TP.TIPO      = '{this.Variaveis.ATipo?.Replace("'", "''")}'";

                decimal _valUtilzado = Conexao.GetInstance().GetScalar<decimal>(cSql);

                // With no in-memory AD list, the method returns 0 whatever the database sum was.
                // With a list that has no entry for this title, the result is also reset to 0. A
                // non-zero result therefore needs at least one matching entry in
                // AdJaUtilizadosLista.
                if (this.Variaveis.AdJaUtilizadosLista.IsAny())
                {
                    // Entries are matched on RevendaTitulo, Cliente, Titulo and Duplicata only.
                    // EmpresaTitulo is not part of the match.
                    var _utilizados = this.Variaveis.AdJaUtilizadosLista.Where(x => x.RevendaTitulo == Revenda && x.Cliente == Cliente 
                                                                                    && x.Titulo == Titulo && x.Duplicata == Duplicata).Select(x => x).ToList();
                    if (_utilizados.IsAny())
                    {
                        foreach (var al in _utilizados)
                        {
                            // An entry counts when its payment is not yet saved, so it isn't
                            // counted twice alongside the database sum, or always when the
                            // proposal was left out of that sum. Example: database 300, one
                            // unsaved entry of 150 and one saved entry of 100 give 450, or 550
                            // when the proposal is excluded.
                            if (!this.JaGravado(al.EmpresaPagamento,al.RevendaPagamento, al.Proposta, al.Negociacao, al.NumeroPagamento) || (Proposta > 0 && !ConsiderarProposta))
                                _valUtilzado = _valUtilzado + al.Valor;
                        }
                    }
                    else
                    {
                        _valUtilzado = 0;
                    }
                }
                else
                {
                    return 0;
                }

                return _valUtilzado;
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Falha ao calcular valor utlizado do título.", ex.Message, null, null, cSql);
            }
        }

        /// <summary>
        /// Adds two amounts already set aside for an AD title in the service area. The first comes
        /// from OFI_FORMA_PAGAMENTO with origin 'P' for open attendances (situation below 8). The
        /// second comes from service-order payments with origin 'G'. Both need an active contact of
        /// the same customer with no FAT_MOVIMENTO_CAPA row in status 'C'.
        /// </summary>
        public decimal ObterVlrComprometido(int Empresa, int Revenda, Int64 Titulo, int Cliente, string Duplicata)
        {
            string cSql = "";
            try
            {
                cSql = @"select SUM(OFP.VALOR) VAL_COMPROMETIDO
                           from FIN_TITULO FTI
                          inner join (select EMPRESA,
                                             REVENDA,
                                             REVENDA_TITULO,
                                             TITULO,
                                             DUPLICATA,
                                             ORIGEM,
                                             CONTATO,
                                             VALOR
                                        from OFI_FORMA_PAGAMENTO) OFP
                             on (OFP.EMPRESA = FTI.EMPRESA and OFP.REVENDA_TITULO = FTI.REVENDA and
                                OFP.TITULO = FTI.TITULO and OFP.DUPLICATA = FTI.DUPLICATA and
                                OFP.ORIGEM = 'P')
                          inner join (select EMPRESA, REVENDA, CONTATO, CLIENTE, SITUACAO
                                        from CAC_CONTATO) CCO
                             on (CCO.EMPRESA = OFP.EMPRESA and CCO.REVENDA = OFP.REVENDA and
                                CCO.CONTATO = OFP.CONTATO and CCO.SITUACAO = 'A' and
                                CCO.CLIENTE = FTI.CLIENTE)
                          inner join (select EMPRESA, REVENDA, CONTATO, SITUACAO from OFI_ATENDIMENTO) OAT
                             on (OAT.EMPRESA = CCO.EMPRESA and OAT.REVENDA = CCO.REVENDA and
                                OAT.CONTATO = CCO.CONTATO and OAT.SITUACAO < 8)
                          where FTI.EMPRESA = :Empresa
                            and FTI.REVENDA = :Revenda
                            and FTI.TITULO = :Titulo
                            and FTI.DUPLICATA = :Duplicata
                            and FTI.CLIENTE = :Cliente
                            and FTI.TIPO = 'AD'
                            and CCO.CONTATO not in (select FMC.CONTATO
                                                      from FAT_MOVIMENTO_CAPA FMC
                                                     where FMC.EMPRESA = CCO.EMPRESA
                                                       and FMC.REVENDA = CCO.REVENDA
                                                       and FMC.CONTATO = CCO.CONTATO
                                                       and FMC.STATUS = 'C')";

                // This first query binds its values as parameters from the anonymous object. SUM
                // over no rows is SQL NULL, and how that becomes a decimal depends on
                // ExecuteScalar.
                decimal _valComprometido = this.DbContext.ExecuteScalar<decimal>(cSql, new { Empresa = Empresa, Revenda = Revenda, Titulo = Titulo, Cliente = Cliente, Duplicata = Duplicata });

                // Here the title is matched through F.REVENDA_TITULO, while the service order and
                // contact use F.REVENDA. The filters on customer, company, título and duplicata
                // are written into the SQL text.
                cSql = $@"SELECT SUM(F.VALOR) VAL_COMPROMETIDO
                           FROM OFI_FORMA_PAGAMENTO_OS F,
                                FIN_TITULO T,
                                OFI_ORDEM_SERVICO OS,
                                CAC_CONTATO C
                          WHERE T.EMPRESA = F.EMPRESA
                            AND T.REVENDA = F.REVENDA_TITULO
                            AND T.TITULO = F.TITULO
                            AND T.DUPLICATA = F.DUPLICATA
                            AND T.CLIENTE = {Cliente}
                            AND T.TIPO = 'AD'
                            AND F.EMPRESA = {Empresa}
                            AND F.TITULO = {Titulo}
                            AND F.DUPLICATA = '{Duplicata?.Replace("'", "''")}'
                            AND OS.REVENDA = F.REVENDA
                            AND OS.EMPRESA = F.EMPRESA
                            AND OS.NRO_OS = F.NRO_OS
                            AND C.EMPRESA = F.EMPRESA
                            AND C.REVENDA = F.REVENDA
                            AND C.CONTATO = OS.CONTATO
                            AND C.CLIENTE = T.CLIENTE
                            and F.ORIGEM = 'G'
                            and C.CONTATO not in (select FMC.CONTATO
                                                    from FAT_MOVIMENTO_CAPA FMC
                                                   where FMC.EMPRESA = C.EMPRESA
                                                     and FMC.REVENDA = C.REVENDA
                                                     and FMC.CONTATO = C.CONTATO
                                                     and FMC.STATUS = 'C')
                            and C.SITUACAO = 'A'";

                // The total is the sum of both queries. The duplicata quote doubling above keeps
                // the inlined value a single SQL literal.
                _valComprometido = _valComprometido + Conexao.GetInstance().GetScalar<decimal>(cSql);

                return _valComprometido;
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Falha ao calcular valor comprometido do título.", ex.Message, null, null, cSql);
            }
        }

        /// <summary>
        /// Tells whether a VEI_PAGAMENTO row with this exact payment key exists. Each number is
        /// written after a literal 0, so 5 becomes 05; -1 becomes 0-1, which the database evaluates
        /// as -1. Only a scalar of exactly "S" counts as found.
        /// </summary>
        private bool JaGravado(int Empresa, int Revenda, long Porposta, long Negociacao, long NumeroPagamento)
        {
            string cSql = "";
            try
            {
                cSql = $@"select 'S'
                           from VEI_PAGAMENTO
                          where EMPRESA          = 0{Empresa}
                            and REVENDA          = 0{Revenda}
                            and PROPOSTA         = 0{Porposta}
                            and NEGOCIACAO       = 0{Negociacao}
                            and NUMERO_PAGAMENTO = 0{NumeroPagamento}";

                return Conexao.GetInstance().GetScalar<string>(cSql) == "S";
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Falha ao verificar se título já gravado.", ex.Message, null, null, cSql);
            }

        }

        /// <summary>
        /// Resolves the customer of a contact, returning 0 when no CAC_CONTATO row matches.
        /// Failures are rethrown as a plain Exception carrying the original message.
        /// </summary>
        public int ObterClienteContato(int Empresa, int Revenda, long Contato)
        {
            try
            {
                var _CLIENTE = 0;

                var cSql = $@"SELECT CCO.CLIENTE
                                  FROM CAC_CONTATO CCO
                                 WHERE CCO.EMPRESA = {Empresa}
                                   AND CCO.REVENDA = {Revenda}
                                   AND CCO.CONTATO = {Contato}";

                // Only the first column of the first row is read and converted with ToInt. Extra
                // rows are ignored.
                var _dados = Conexao.GetInstance().GetData(cSql, null).Tables[0];
                if (_dados.Rows.Count > 0)
                {
                    _CLIENTE = _dados.Rows[0][0].ToString().ToInt();
                }

                return _CLIENTE;
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao buscar cliente da contato tabela CAC_CONTATO. " + ex.Message);
            }

        }

        /// <summary>
        /// Reads the origin and payment type letter of a condition. A missing row throws with
        /// status code 412, because GetHashCode on the HttpStatusCode enum gives its underlying
        /// value. AtualizaVariaveis depends on both out values.
        /// </summary>
        public void ObterDadosCondicaoPagamento(int Empresa, int Condicao, out int OrigemCondicao, out char TipoPagamento)
        {
            var cSql = $@"select ORIGEM,
                                       TIPO_PAGTO
                                  from FAT_CONDICAO_PAGAMENTO
                                 where EMPRESA = {Empresa}
                                   and CONDICAO = {Condicao}";

            var _dados = Conexao.GetInstance().GetData(cSql, null);
            if (_dados.Tables[0].Rows.Count > 0)
            {
                OrigemCondicao = _dados.Tables[0].Rows[0]["ORIGEM"].ToString().ToInt();
                TipoPagamento = _dados.Tables[0].Rows[0]["TIPO_PAGTO"].ToString().ToChar();
            }
            else
            {
                throw new BeltaroException($"Condição {Condicao} não encontrada na Empresa {Empresa}, tabela FAT_CONDICAO_PAGAMENTO.", "", null, HttpStatusCode.PreconditionFailed.GetHashCode(), "");
            }

        }

        /// <summary>
        /// Reads the two financial flags for a company and revenda. A missing FIN_PARAMETRO row
        /// throws with code 412, so AtualizaVariaveis cannot go on without parameters.
        /// </summary>
        public void ObterParametrosFinanceiro(int Empresa, int Revenda, out char UsaAdiantamentoIgualPag, out char UsaAdOutrasrevendas)
        {
            var cSql = $@"select USA_ADIANTAMENTO_IGUAL_PAG,
                                   USA_AD_OUTRASREVENDAS
                              from FIN_PARAMETRO
                             where EMPRESA = {Empresa}
                               and REVENDA = {Revenda}";

            var _dados = Conexao.GetInstance().GetData(cSql, null);
            if (_dados.Tables[0].Rows.Count > 0)
            {
                UsaAdiantamentoIgualPag = _dados.Tables[0].Rows[0]["USA_ADIANTAMENTO_IGUAL_PAG"].ToString().ToChar();
                UsaAdOutrasrevendas = _dados.Tables[0].Rows[0]["USA_AD_OUTRASREVENDAS"].ToString().ToChar();
            }
            else
            {
                throw new BeltaroException($"Não encontrados parâmetro da Empresa {Empresa} Revenda {Revenda}, tabela FIN_PARAMETRO.", "", null, HttpStatusCode.PreconditionFailed.GetHashCode(), "");
            }
        }

        /// <summary>
        /// Works out the free balance of one chosen advance and then marks it as used in this
        /// session. It overwrites the key Variaveis fields, including ATipo, from the payment, so
        /// the helper queries it calls filter on that payment's type.
        /// </summary>
        public decimal ValorDisponivelAdiantamento(CondicaoPagamentoModel Filtros, bool ConsiderarProposta = true)
        {
            try
            {
                this.Variaveis.Empresa = Filtros.Adiantamento.EmpresaTitulo;
                this.Variaveis.Revenda = Filtros.Adiantamento.RevendaTitulo;
                this.Variaveis.Titulo = Filtros.Adiantamento.Titulo;
                this.Variaveis.Duplicata = Filtros.Adiantamento.Duplicata;
                this.Variaveis.Cliente = Filtros.Adiantamento.Cliente;
                this.Variaveis.ATipo = Filtros.Adiantamento.Tipo;
                this.Variaveis.NrCondicao = Filtros.Condicao;
                this.Variaveis.ValPagamento = Filtros.ValPagamento;

                decimal nVal;
                nVal = 0;

                // Pins the query to one title by all its keys. It reuses the same status and
                // exclusion filters as SelecionarAdiantamentos, but has no NOT EXISTS and no
                // origin filter.
                var cSql = $@"SELECT case when FTI.STATUS = 'PP' then 2 else 1 end Ordem,
                                       FTI.EMPRESA,
                                       FTI.REVENDA,
                                       FTI.TITULO,
                                       FTI.DUPLICATA,
                                       FTI.CLIENTE,
                                       FTI.VAL_TITULO ValTitulo,
                                       FIO.ORIGEM,
                                       FIO.DES_ORIGEM DesOrigem,
                                       FTI.STATUS
                                  FROM FIN_TITULO FTI
                                  LEFT OUTER JOIN FIN_ORIGEM FIO ON (FIO.EMPRESA = FTI.EMPRESA AND FIO.REVENDA = FTI.REVENDA AND FIO.ORIGEM  = FTI.ORIGEM)
                                 where FTI.EMPRESA = {this.Variaveis.Empresa}
                                   AND FTI.REVENDA = {this.Variaveis.Revenda}
                                   AND FTI.TITULO = {this.Variaveis.Titulo}
                                   AND FTI.DUPLICATA = '{this.Variaveis.Duplicata?.Replace("'", "''")}'
                                   AND FTI.CLIENTE = {this.Variaveis.Cliente}
                                   AND FTI.TIPO = '{this.Variaveis.ATipo?.Replace("'", "''")}'";


                if (this.Variaveis.ATipo == "CH" || this.Variaveis.ATipo == "CT")
                {
                    cSql = cSql + " AND FTI.STATUS in ('EM','PT', 'PP') ";
                }
                else
                {
                    cSql = cSql + " AND FTI.STATUS in ('EM', 'PP') ";
                }

                //  Controle para percorrer os adiantamentos que ja foram selecionados para evitar acabar o processamento sem terminar de ler os itens selecionados/já utilizados
                var cAux = "";

                // Any earlier registration in this session adds its key to the exclusion list.
                // When that key removes this title from the result, no row comes back and the
                // balance stays 0.
                switch (this.Variaveis.ATipo)
                {
                    case "AD":
                        cAux = this.Variaveis.AdJaUtilizados;
                        break;
                    case "CH":
                        cAux = this.Variaveis.ChJaUtilizados;
                        break;
                    case "CT":
                        cAux = this.Variaveis.CtJaUtilizados;
                        break;
                }

                if (!cAux.IsEmpty())
                {
                    switch (Conexao.BancoDados())
                    {
                        case "DB2":
                            cSql = cSql + " AND RTRIM(CAST(FTI.TITULO AS CHAR(10)))||RTRIM(FTI.DUPLICATA) NOT IN (" + cAux + ") ";
                            break;
                        case "ORACLE":
                            cSql = cSql + " AND FTI.TITULO||FTI.DUPLICATA NOT IN (" + cAux + ") ";
                            break;
                        case "SQLSERVER":
                            cSql = cSql + " AND concat(FTI.TITULO,FTI.DUPLICATA) NOT IN (" + cAux + ") ";
                            break;
                    }
                }

                // A missing row or a zero Titulo leaves nVal at 0. The Titulo guard covers a
                // default-filled model as well as null.
                var _adiantamento = Conexao.GetInstance().Obter<AdiantamentoFinTituloModel>(cSql);
                if (_adiantamento != null && _adiantamento.Titulo > 0)
                {
                    // The proposal (or -1 when absent) and ConsiderarProposta go to
                    // ObterVlrUtilizadoTitulo, so the caller can leave the payment's own proposal
                    // out of the used total. The PP rule for subtracting paid amounts matches
                    // SelecionarAdiantamentos.
                    if (_adiantamento.Status == "PP" && this.Variaveis.ATipo == "AD")
                    {
                        nVal = _adiantamento.ValTitulo
                                    - this.ObterVlrPagoTitulo(_adiantamento.Empresa, _adiantamento.Revenda, _adiantamento.Titulo, _adiantamento.Cliente, _adiantamento.Duplicata)
                                    - this.ObterVlrUtilizadoTitulo(_adiantamento.Empresa, _adiantamento.Revenda, _adiantamento.Titulo, _adiantamento.Cliente, _adiantamento.Duplicata, Filtros.Adiantamento.Proposta.GetValueOrDefault(-1), ConsiderarProposta)
                                    - this.ObterVlrComprometido(_adiantamento.Empresa, _adiantamento.Revenda, _adiantamento.Titulo, _adiantamento.Cliente, _adiantamento.Duplicata);
                    }
                    else
                    {
                        nVal = _adiantamento.ValTitulo
                                    - this.ObterVlrUtilizadoTitulo(_adiantamento.Empresa, _adiantamento.Revenda, _adiantamento.Titulo, _adiantamento.Cliente, _adiantamento.Duplicata, Filtros.Adiantamento.Proposta.GetValueOrDefault(-1), ConsiderarProposta)
                                    - this.ObterVlrComprometido(_adiantamento.Empresa, _adiantamento.Revenda, _adiantamento.Titulo, _adiantamento.Cliente, _adiantamento.Duplicata);
                    }
                }

                // Registration comes after the calculation, so the payment does not count against
                // itself. It happens even when nVal is 0, which affects later calls on the same
                // instance.
                this.AdicionarPagamentoUtilizado(Filtros);

                return nVal;
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Falha ao buscar valor disponível do adiantamento.", ex.Message, new StackTrace(true));
            }
        }

        /// <summary>
        /// Checks a chosen advance against the list it was picked from and against the purchase
        /// total. Each failed check throws with code 412, so a normal return is always true.
        /// </summary>
        public bool ValidaSelecaoAdiantamento(ValidaAdiantamentos request)
        {
            var _status = true;
            var _encontrado = false;
            decimal nValSelecionado = 0;
            decimal nValCompra = 0;

            foreach (var _itemPos in request.ListaOriginal)
            {
                // Items are matched on company, revenda, título and duplicata. If several items
                // match, the last one sets nValSelecionado.
                if (request.ItemSelecionado.EmpresaTitulo == _itemPos.EmpresaTitulo
                    && request.ItemSelecionado.RevendaTitulo == _itemPos.RevendaTitulo
                    && request.ItemSelecionado.Titulo == _itemPos.Titulo
                    && request.ItemSelecionado.Duplicata == _itemPos.Duplicata)
                {
                    _encontrado = true;
                    // Throws when the listed value is greater than the selected item's value. Null
                    // values on either side count as 0.
                    if (_itemPos.Valor.GetValueOrDefault(0) > request.ItemSelecionado.Valor.GetValueOrDefault(0))
                    {
                        throw new BeltaroException(String.Format(@"O valor selecionado é superior ao valor disponível no adiantamento. O valor disponível é {0}.", _itemPos.Valor.GetValueOrDefault(0))
                                                , null, HttpStatusCode.PreconditionFailed.GetHashCode());
                    }

                    nValSelecionado = request.ItemSelecionado.Valor.GetValueOrDefault(0);
                }
            }

            // No match throws with an available value of 0.
            if (!_encontrado)
            {
                throw new BeltaroException(String.Format(@"O valor selecionado é superior ao valor disponível no adiantamento. O valor disponível é {0}.", 0)
                                        , null, HttpStatusCode.PreconditionFailed.GetHashCode());

            }

            // The requested amount must not exceed the selected item's value. For example, an item
            // of 500 with ValorSelecionado 600 throws and reports 600.
            nValCompra = request.ValorSelecionado;
            if (nValSelecionado < nValCompra)
            {
                throw new BeltaroException(String.Format(@"O valor selecionado é superior ao valor disponível no adiantamento. O valor disponível é {0}.", nValCompra)
                                        , null, HttpStatusCode.PreconditionFailed.GetHashCode());
            }

            // Both amounts go through RoundToFENLEMEXDecimal(2) before the comparison, so
            // differences that vanish at that rounding do not fail the check.
            if (nValCompra.RoundToFENLEMEXDecimal(2) != request.ValorCompra.RoundToFENLEMEXDecimal(2))
            {
                throw new BeltaroException(String.Format(@"O valor selecionado é diferente do valor Total da Compra. Valor Total da Compra {0}", request.ValorCompra)
                                        , null, HttpStatusCode.PreconditionFailed.GetHashCode());
            }

            // Never false: every failure above leaves through an exception.
            return _status;
        }
    }
}
