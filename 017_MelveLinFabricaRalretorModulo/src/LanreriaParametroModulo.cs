/*
 * Validates and records LANRERIA lead status updates, and answers parameter flag lookups for a
 * company and dealership. AtualizaCRMFCA is the entry point: when the CRM flag is 'S' it finds the
 * contact's lead, normalizes status and motive, calls VerificaStatusCRMFCA, fills buyer and seller
 * data and inserts one LANRERIA_ATUALIZACOES_LEAD row. VerificaStatusCRMFCA builds a second
 * instance on the same DbContext and transaction. It checks the new status against the highest one
 * already recorded, using ValidaIntervaloContato and ValidaDescarteLANRERIA. Rejections are thrown
 * as BeltaroException, and several other methods read one parameter column and compare it with
 * 'S'.
 */
using MelveLin.DTO.Models.Fabrica.Ralretor;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System;
using System.Data;
using System.Linq;

namespace MelveLin.Fabrica.Ralretor.Modulo
{
    /// <summary>
    /// Reads the LANRERIA_PARAMETRO settings of one company and dealership, and validates and records
    /// lead status updates against them.
    /// </summary>
    public class LanreriaParametroModulo : BaseModulo
    {
        #region Construtores
        public LanreriaParametroModulo() { }

        public LanreriaParametroModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// The given transaction is kept in the transaction field and passed to most queries of the
        /// class, so they run inside the caller's unit of work.
        /// </summary>
        public LanreriaParametroModulo(IMelveLinDbContext dbContext, IDbTransaction dbTransaction) : base(dbContext) { this.transaction = dbTransaction; }

        /// <summary>
        /// Sets only the keys read by UtilizaIntegracaoCrm, and the transaction field stays null.
        /// </summary>
        public LanreriaParametroModulo(int Empresa, int Revenda)
        {
            this.Empresa = Empresa;
            this.Revenda = Revenda;
        }

        /// <summary>
        /// VerificaStatusCRMFCA and IntegraCRMFCA(int, int) use this to get an instance keyed to a
        /// company and dealership that shares the caller's DbContext and transaction.
        /// </summary>
        public LanreriaParametroModulo(int Empresa, int Revenda, IMelveLinDbContext dbContext, IDbTransaction dbTransaction) : base(dbContext)
        {
            this.Empresa = Empresa;
            this.Revenda = Revenda;
            transaction = dbTransaction;
        }
        #endregion

        /// <summary>
        /// Only UtilizaIntegracaoCrm reads these. Every other method takes company and dealership
        /// as parameters, and those parameters hide these properties inside it.
        /// </summary>
        public int Empresa { get; set; }
        public int Revenda { get; set; }

        private string _UtilizaIntegracaoCrm { get; set; }

        /// <summary>
        /// Lazily loads UTILIZA_INTEGRACAO_CRM for Empresa and Revenda. Only a non-null result is
        /// cached, so a missing row or null column is queried again on each access. Changing
        /// Empresa or Revenda after a value is cached does not refresh it.
        /// </summary>
        public string UtilizaIntegracaoCrm
        {
            get
            {
                if (_UtilizaIntegracaoCrm != null)
                {
                    return _UtilizaIntegracaoCrm;
                }

                _UtilizaIntegracaoCrm = DbContext.ExecuteScalar<string>("select UTILIZA_INTEGRACAO_CRM from LANRERIA_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda", new { Empresa, Revenda }, transaction);

                return _UtilizaIntegracaoCrm;
            }
            private set { _UtilizaIntegracaoCrm = value; }
        }

        /// <summary>
        /// Uncached variant that uses the transaction argument rather than the field. It is true
        /// only for exactly 'S', so 's', null or a missing row all give false.
        /// </summary>
        public bool ValidaUtilizaIntegracaoCrm(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string lSql = @"select UTILIZA_INTEGRACAO_CRM from LANRERIA_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda";

            return DbContext.ExecuteScalar<string>(lSql, new { empresa, revenda }, transaction) == "S";
        }

        private FuncoesGerais funcoes = new FuncoesGerais();

        private IDbTransaction transaction;

        /// <summary>
        /// Loads attempt counts and hour intervals per channel. Zero phone attempts become 3, and a
        /// zero phone interval becomes 4 hours. The e-mail values are returned as read, so a zero
        /// there stays zero and later disables the e-mail checks.
        /// </summary>
        public LanreriaParametroModel GetLANRERIAParametroTentativasContato(int Empresa, int Revenda)
        {
            string lSql = @"
                        select TENTATIVAS_TELEFONE TentativasTelefone,
                               TENTATIVAS_EMAIL TentativasEmail,
                               INTERVALO_TELEFONE IntervaloTelefone, 
                               INTERVALO_EMAIL IntervaloEmail
                     from LANRERIA_PARAMETRO 
                    where EMPRESA = :Empresa
                      and REVENDA = :Revenda
                ";

            var result = DbContext.Obter<LanreriaParametroModel>(lSql, new { Empresa, Revenda }, transaction);

            if (result.TentativasTelefone == 0)
            {
                result.TentativasTelefone = 3;
            }

            if (result.IntervaloTelefone == 0)
            {
                result.IntervaloTelefone = 4;
            }

            return result;
        }

        private DataSet dataSet = new DataSet();
        /// <summary>
        /// True only when UTILIZA_WCD is exactly 'S' for the given keys, read inside the field
        /// transaction.
        /// </summary>
        public bool UtilizaWCD(int Empresa, int Revenda)
        {
            return DbContext.ExecuteScalar<string>("select UTILIZA_WCD from LANRERIA_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda", new { Empresa, Revenda }, transaction) == "S";
        }

        /// <summary>
        /// Rejects a contact attempt (status 2) that comes too soon after the previous one on the
        /// same channel. Motive 1 is checked against IntervaloTelefone and motive 2 against
        /// IntervaloEmail. Any other status or motive, or an interval of zero, returns without
        /// querying.
        /// </summary>
        public void ValidaIntervaloContato(int Empresa, int Revenda, long Contato, int iLcStatus, int iLcMotivo, LanreriaParametroModel resultLANRERIAParametro)
        {
            if (iLcStatus == 2)
            {
                if ((iLcMotivo == 1 && resultLANRERIAParametro.IntervaloTelefone > 0) ||
                    (iLcMotivo == 2 && resultLANRERIAParametro.IntervaloEmail > 0))
                {
                    // Finds the latest attempt time for this contact and motive, counting only
                    // status-2 updates whose CODIGO_RETORNO is null.
                    string lSql = $@"select max(FAL.DTA_INCLUSAO) ULT_TENTATIVA
                                                from LANRERIA_LEAD_CONTATO FLC,
                                                    LANRERIA_ATUALIZACOES_LEAD FAL
                                                where FLC.ID_LEAD_LANRERIA = FAL.ID_LEAD_LANRERIA
                                                and FLC.EMPRESA = :Empresa
                                                and FLC.REVENDA = :Revenda
                                                and FLC.CONTATO = :Contato
                                                and coalesce(FAL.CODIGO_RETORNO,'X') ='X'
                                                and FAL.STATUS_LEAD     = 2 
                                                and FAL.COD_MOTIVO_LEAD = :iLcMotivo";

                    var result = DbContext.ObterScalar<DateTime?>(lSql, new { Empresa, Revenda, Contato, iLcMotivo });

                    // With no earlier attempt there is no interval to respect.
                    if (result.HasValue)
                    {
                        if (iLcMotivo == 1)
                        {                             
                            // For example, a last phone attempt at 10:00 with a 4-hour interval
                            // gives 14:00. A call at 13:59 is rejected, and one at exactly 14:00
                            // passes because Compare must be greater than zero.
                            if (DateTime.Compare(result.Value.AddHours(resultLANRERIAParametro.IntervaloTelefone), DateTime.Now) > 0)
                            {
                                throw new BeltaroException($"O intervalo mínimo para tentativas de contato por telefone é de {resultLANRERIAParametro.IntervaloTelefone} hora(s)..");
                            }
                        }
                        if (iLcMotivo == 2)
                        {
                            if (DateTime.Compare(result.Value.AddHours(resultLANRERIAParametro.IntervaloEmail), DateTime.Now) > 0)
                            {
                                throw new BeltaroException($"O intervalo mínimo para tentativas de contato por e-mail é de  {resultLANRERIAParametro.IntervaloEmail} hora(s)");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends one update row to the lead of registro.Contato and changes registro in place
        /// (status, motive, seller). It does nothing when the CRM flag is not 'S' or when no lead
        /// with a positive contact and non-empty id is found. Any rule broken in
        /// VerificaStatusCRMFCA throws before the insert.
        /// </summary>
        public void AtualizaCRMFCA(DTO.Models.Fabrica.Ralretor.VeiAtualizaCRMFCAModel registro)
        {
            // This is taken before status 0 is turned into 1 below. Statuses 6 and 8 get default
            // motive 11 and carry the scheduler data into the auxiliary columns.
            var statusEncerramentoLead = registro.CodigoStatus == 6 || registro.CodigoStatus == 8;

            if (ValidaUtilizaIntegracaoCrm(registro.Empresa, registro.Revenda, transaction))
            {
                var resultSelect = new LeadLANRERIAResult();

                string lSql = $@"select ID_LEAD_LANRERIA IdLeadLANRERIA, CONTATO Contato
                                     from LANRERIA_LEAD_CONTATO 
                                        where EMPRESA  = :Empresa
                                          and REVENDA  = :Revenda
                                          and CONTATO  = :Contato";

                // A row of the contact itself is preferred. Otherwise BuscaContatoLeadLANRERIA
                // looks for the lead of another contact of the same client, and that lookup can
                // return null.
                var insertLANRERIALeadContato = DbContext.Obter<LeadLANRERIAResult>(lSql, new { registro.Empresa, registro.Revenda, registro.Contato }, transaction);

                if (insertLANRERIALeadContato != null)
                {
                    resultSelect.Contato = insertLANRERIALeadContato.Contato;
                    resultSelect.IdLeadLANRERIA = insertLANRERIALeadContato.IdLeadLANRERIA;
                }
                else
                {
                    resultSelect = BuscaContatoLeadLANRERIA(registro);
                }

                if (resultSelect != null && resultSelect.Contato > 0 && !string.IsNullOrEmpty(resultSelect.IdLeadLANRERIA))
                {
                    //Trata o status da atualização 
                    registro.CodigoStatus = registro.CodigoStatus == 0 ? 1 : registro.CodigoStatus;

                    // Validation runs with the normalized status, so a status 0 is checked and
                    // stored as 1. The motive defaults below are applied only after this passes.
                    VerificaStatusCRMFCA(registro.Empresa, registro.Revenda, registro.Contato, registro.CodigoStatus);

                    if (statusEncerramentoLead && registro.CodigoMotivo <= 0)
                    {
                        //Para quando for enviado pelo ERP um encerramento de lead sem enviar um
                        //motivo, será inserido um motivo padrão.
                        registro.CodigoMotivo = 11;
                    }

                    if (registro.CodigoStatus == 7 && registro.CodigoMotivo <= 0) //Venda Perdida
                    {
                        //Para quando for enviado pelo ERP um encerramento de lead sem enviar um
                        //motivo, será inserido um motivo padrão.
                        registro.CodigoMotivo = 26;
                    }

                    // Buyer name, e-mail and CPF or CNPJ are copied from the client record into
                    // resultSelect. Without a client, these insert values stay as the lead query
                    // left them.
                    if (registro.Cliente > 0)
                    {
                        BuscaClienteCRMFCA(registro, resultSelect);
                    }

                    // The seller is looked up from the user only when the caller sent none.
                    if (string.IsNullOrEmpty(registro.Vendedor))
                    {
                        BuscaVendedorCRMFCA(registro);
                    }

                    // The next sequence is the lead's current maximum plus one, so 4 becomes 5.
                    int mSequencia = BuscaSequenciaLeadLANRERIA(resultSelect.IdLeadLANRERIA) + 1;

                    string sqlInsert = @"
                        insert into LANRERIA_ATUALIZACOES_LEAD
                            (ID_LEAD_LANRERIA, SEQUENCIA, STATUS_LEAD, DTA_INCLUSAO,
                            USUARIO, COD_MOTIVO_LEAD, PROVIDENCIA, PRODUTO_COMPRADO,
                            CHASSI, NOME_COMPRADOR, SOBRENOME_COMPRADOR,
                            EMAIL_COMPRADOR, CPF_COMPRADOR, CNPJ_COMPRADOR, ALFA_AUX_3,
                            ID_VENDEDOR_LANRERIA, VENDEDOR_AGENDAMENTO, DTA_AGENDAMENTO,
                            ALFA_AUX_4, DTA_AUX_1, MARCA_CONCORRENTE
                        ) values (
                             :IdLeadLANRERIA,
                             :sequencia,
                             :CodigoStatus,
                             :dataInclusao,
                             :Usuario,
                             :CodigoMotivo,
                             :Providencia,
                             :ProdutoComprado,
                             :Chassi,
                             :FirstName,
                             :LastName,
                             :Email,
                             :CPF,
                             :CNPJ,
                             :Descricao,
                             :Vendedor,
                             :Agendador,
                             :DtaAgendamento,
                             :NFSerie,
                             :dtaVenda,
                             :marcaConcorrente)";

                    // ALFA_AUX_4 and DTA_AUX_1 get the scheduler and appointment date only for
                    // statuses 6 and 8; otherwise they are an empty string and null. DTA_INCLUSAO
                    // gets the current local time.
                    string audit_Agendador = "";
                    DateTime? audit_DtaAgendamento;
                    audit_DtaAgendamento = null;
                    DateTime? audit_dtaVenda = DateTime.Now;
                    // MARCA_CONCORRENTE is filled only for status 7 (lost sale) with a non-empty
                    // Produto, and is an empty string otherwise.
                    string auxMarcaConc = registro.CodigoStatus == 7 && !string.IsNullOrEmpty(resultSelect.Produto) ? resultSelect.Produto : ""; //Venda Perdida

                    if (statusEncerramentoLead)
                    {
                        audit_Agendador = registro.Agendador;
                        audit_DtaAgendamento = registro.DtaAgendamento;
                    }

                    try
                    {
                        // VENDEDOR_AGENDAMENTO and DTA_AGENDAMENTO always get the caller's values.
                        // The status 6/8 rule above affects only the two auxiliary columns.
                        DbContext.Execute(sqlInsert, new
                        {
                            IdLeadLANRERIA = resultSelect.IdLeadLANRERIA,
                            sequencia = mSequencia,
                            CodigoStatus = registro.CodigoStatus,
                            dataInclusao = audit_dtaVenda,
                            Usuario = registro.Usuario,
                            CodigoMotivo = registro.CodigoMotivo,
                            Providencia = registro.Providencia,
                            ProdutoComprado = registro.ProdutoComprado,
                            Chassi = registro.Chassi,
                            FirstName = resultSelect.FirstName,
                            LastName = resultSelect.LastName,
                            Email = resultSelect.Email,
                            CPF = resultSelect.CPF,
                            CNPJ = resultSelect.CNPJ,
                            Descricao = registro.Descricao,
                            Vendedor = registro.Vendedor,
                            Agendador = registro.Agendador,
                            DtaAgendamento = registro.DtaAgendamento,
                            NFSerie = audit_Agendador,
                            dtaVenda = audit_DtaAgendamento,
                            marcaConcorrente = auxMarcaConc
                        }, transaction, true);
                    }
                    catch (Exception Ex)
                    {
                        // Any failure of the insert is rethrown as BeltaroException carrying only
                        // the original message text.
                        throw new BeltaroException("Erro na inclusão da atualização do Lead. Mensagem: " + Ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the highest SEQUENCIA recorded for the lead, read through ObterScalar&lt;int&gt;
        /// inside the field transaction.
        /// </summary>
        public int BuscaSequenciaLeadLANRERIA(string IdLeadLANRERIA)
        {
            string lSql = @"select max(SEQUENCIA) MAIOR
                                            from LANRERIA_ATUALIZACOES_LEAD
                                            where ID_LEAD_LANRERIA = :IdLeadLANRERIA";

            return DbContext.ObterScalar<int>(lSql, new { IdLeadLANRERIA }, transaction);
        }

        /// <summary>
        /// The seller is changed only when the user maps to a non-empty LANRERIA seller id. Otherwise
        /// registro.Vendedor is left as it was.
        /// </summary>
        public void BuscaVendedorCRMFCA(VeiAtualizaCRMFCAModel registro)
        {
            string lSql = @"select ID_VENDEDOR_LANRERIA 
                                                from FAT_VENDEDOR
                                               where EMPRESA = :Empresa
                                                 and REVENDA = :Revenda
                                                 and USUARIO = :Usuario";

            // The FAT_VENDEDOR row is matched by registro.Usuario within the same company and
            // dealership.
            var result = DbContext.ObterScalar<string>(lSql, new { registro.Empresa, registro.Revenda, registro.Usuario }, transaction);

            if (!string.IsNullOrEmpty(result))
            {
                registro.Vendedor = result;
            }
        }

        /// <summary>
        /// Copies client data into the lead result used by the insert. E-mail is the home one,
        /// falling back to the work one. Only a person ('F') sets CPF and only a company ('J') sets
        /// CNPJ. No client row leaves result untouched.
        /// </summary>
        public void BuscaClienteCRMFCA(VeiAtualizaCRMFCAModel registro, LeadLANRERIAResult result)
        {
            string lSql = @"select FC.NOME Nome,
                                                     FC.FISJUR FISJUR,
                                                     FPF.CPF CPF,
                                                     FPJ.CGC CGC,
                                                     coalesce(FC.E_MAIL_CASA,FC.E_MAIL_TRABALHO) Email
                                                from FAT_CLIENTE FC
                                                     left outer join FAT_PESSOA_FISICA FPF
                                                       on (FPF.CLIENTE = FC.CLIENTE)
                                                     left outer join FAT_PESSOA_JURIDICA FPJ
                                                       on (FPJ.CLIENTE = FC.CLIENTE)
                                               where FC.CLIENTE = :Cliente";

            var resultSelect = DbContext.Obter<ClienteTestDriveModel>(lSql, new { registro.Cliente }, transaction);

            if (resultSelect != null)
            {
                // A name starting with a space goes whole into LastName. Otherwise the first and
                // last space-separated words are used: "Ana Maria Souza" gives Ana and Souza, and
                // a one-word name fills both fields with the same word.
                if (resultSelect.Nome.IndexOf(' ') == 0)
                {
                    result.LastName = resultSelect.Nome;
                    result.FirstName = "";
                }
                else
                {
                    string[] names = resultSelect.Nome.Split(' ');
                    result.FirstName = names[0];
                    result.LastName = names[names.Length - 1];
                }

                result.Email = resultSelect.Email;

                if (resultSelect.FISJUR == 'F')
                {
                    result.CPF = resultSelect.CPF;
                }

                if (resultSelect.FISJUR == 'J')
                {
                    result.CNPJ = resultSelect.CGC;
                }
            }
        }

        /// <summary>
        /// Fallback for a contact with no LANRERIA_LEAD_CONTATO row of its own. It returns the lead
        /// of a contact of the same client in this company and dealership, with origin 'O', whose
        /// latest update by DTA_INCLUSAO has status 1, 2, 3, 5 or 9. The id and contact returned
        /// are those of that contact.
        /// </summary>
        public LeadLANRERIAResult BuscaContatoLeadLANRERIA(VeiAtualizaCRMFCAModel registro)
        {
            string lSql = @"select FLC.ID_LEAD_LANRERIA IdLeadLANRERIA, FLC.CONTATO Contato
                                        from LANRERIA_LEAD_CONTATO FLC,
                                                LANRERIA_ATUALIZACOES_LEAD FAL,
                      	                        CAC_CONTATO CC
                      	                    inner join (select CC1.EMPRESA, CC1.REVENDA, CC1.CONTATO, CC1.CLIENTE, CC1.CHASSI
                      	                                    from CAC_CONTATO CC1
                      		                                where CC1.EMPRESA = :Empresa
                      		                                    and CC1.REVENDA = :Revenda) TAB_CC
                      		                    on (TAB_CC.EMPRESA = CC.EMPRESA
                      		                    and TAB_CC.REVENDA = CC.REVENDA
                      		                    and TAB_CC.CONTATO = :Contato)
                                        where FLC.EMPRESA = CC.EMPRESA
                                            and FLC.REVENDA = CC.REVENDA
                                            and FLC.CONTATO = CC.CONTATO
                                            and FLC.EMPRESA = :Empresa
                                            and FLC.REVENDA = :Revenda
                                            and FLC.ID_LEAD_LANRERIA = FAL.ID_LEAD_LANRERIA
                                            and FAL.STATUS_LEAD in (1,2,3,5,9)
                                            and FAL.DTA_INCLUSAO = (select max(A.DTA_INCLUSAO)
                                                                 from LANRERIA_ATUALIZACOES_LEAD A
                                                                where A.ID_LEAD_LANRERIA = FAL.ID_LEAD_LANRERIA)
                                            and CC.ORIGEM  ='O'
                                            and CC.CLIENTE = TAB_CC.CLIENTE";

            return DbContext.Obter<LeadLANRERIAResult>(lSql, new { registro.Empresa, registro.Revenda, registro.Contato }, transaction);
        }

        /// <summary>
        /// Throws BeltaroException when the status change may not be applied, and returns normally
        /// otherwise. Checks run in this order: CRM flag, contact has leads, integrator login not
        /// logged in ITC_LOG, attempt interval, then status rules against the highest status
        /// recorded so far.
        /// </summary>
        public void VerificaStatusCRMFCA(int Empresa, int Revenda, long Contato, int Status)
        {
            // A separate instance keyed to these values makes its cached CRM flag and parameter
            // reads use them, on the same DbContext and transaction.
            var lanreriaParametroModulo = new LanreriaParametroModulo(Empresa, Revenda, DbContext, transaction);

            if (!IntegraCRMFCA(lanreriaParametroModulo))
            {
                throw new BeltaroException("O ambiente atual não realiza integração com o CRM.");
            }

            if (!IsContatoLeads(Empresa, Revenda, Contato))
            {
                throw new BeltaroException("O contato atual não possui leads cadastrados.");
            }

            var fabrica = GerRevendaModulo.BuscaGerRevenda(Empresa, Revenda, "MARCA");

            // Only the brand "RALRETOR" reads FIA_PARAMETRO. Every other brand reads CHR_PARAMETRO.
            string nomeTabela = fabrica == "RALRETOR" ? "FIA_PARAMETRO" : "CHR_PARAMETRO";

            string command = $@"Select NUMERO_DN 
                                            from {nomeTabela}
                                            where EMPRESA = :Empresa
                                            and REVENDA = :Revenda";

            // The service name looked up in ITC_LOG is "LOGIN" followed by the dealership's
            // NUMERO_DN.
            var numeroLogin = "LOGIN" + DbContext.ObterScalar<string>(command, new { nomeTabela = nomeTabela, Empresa, Revenda }, transaction);

            string validaDnLog = "SELECT SERVICO FROM ITC_LOG WHERE SERVICO = :numeroDn";

            // Any logged row with that service name blocks the update.
            if (!string.IsNullOrEmpty(DbContext.ObterScalar<string>(validaDnLog, new { numeroDn = numeroLogin }, transaction)))
            {
                throw new BeltaroException("A integração com o CRM LANRERIA está com problemas no Login do MelveLin Integrador. Verifique com o departamento responsável antes de continuar.");
            }

            int lanreriaStatusLead = Status;
            int lanreriaCodigoMotivo = 0;

            // Values above 100 carry a motive in the hundreds. For example, 302 gives status 302 %
            // 100 = 2 and motive (302 - 0) / 100 = 3. Values of 100 or less are the status itself
            // with motive 0.
            if (Status > 100)
            {
                lanreriaStatusLead = Status % 100;
                lanreriaCodigoMotivo = (Status - lanreriaCodigoMotivo) / 100;
            }

            // Attempt parameters are loaded only for statuses 2 and 4. These are the only statuses
            // for which ValidaIntervaloContato or ValidaDescarteLANRERIA consult the model, so the
            // empty model is never read otherwise.
            var resultLANRERIAParametro = new LanreriaParametroModel();

            if (lanreriaStatusLead == 2 || lanreriaStatusLead == 4)
            {
                resultLANRERIAParametro = lanreriaParametroModulo.GetLANRERIAParametroTentativasContato(Empresa, Revenda);
            }

            // Takes the highest status among this contact's updates without CODIGO_RETORNO. The
            // rules below treat it as how far the lead has progressed.
            string sqlMaiorStatus = @"select max(FAL.STATUS_LEAD) MAIOR_STATUS 
                                         from LANRERIA_LEAD_CONTATO FLC,
                                              LANRERIA_ATUALIZACOES_LEAD FAL
                                        where FLC.ID_LEAD_LANRERIA = FAL.ID_LEAD_LANRERIA
                                          and FLC.EMPRESA = :Empresa
                                          and FLC.REVENDA = :Revenda
                                          and FLC.CONTATO =  :Contato
                                          and coalesce(FAL.CODIGO_RETORNO,'X') ='X'";

            int maiorStatusLead = DbContext.ObterScalar<int>(sqlMaiorStatus, new { Empresa, Revenda, Contato }, transaction);

            lanreriaParametroModulo.ValidaIntervaloContato(Empresa, Revenda, Contato, lanreriaStatusLead, lanreriaCodigoMotivo, resultLANRERIAParametro);

            if (lanreriaStatusLead == 3 && maiorStatusLead >= 3) //Contato realizado
            {
                throw new BeltaroException("O primeiro contato já foi realizado anteriormente.");
            }

            // A discard goes through ValidaDescarteLANRERIA. A lost sale (7) needs a highest
            // status above 2: a highest status of 3 allows it, and 2 rejects it.
            if (lanreriaStatusLead == 4) //Descarte de Lead
            {
                ValidaDescarteLANRERIA(Empresa, Revenda, Contato, resultLANRERIAParametro, maiorStatusLead);
            }
            else if (lanreriaStatusLead == 7 && maiorStatusLead <= 2) // Venda Perdida
            {
                throw new BeltaroException("Venda perdida não permitida antes de realizar o primeiro contato com o cliente.");
            }

            // Scheduling (9) is refused once the lead has reached status 5 or higher.
            if (lanreriaStatusLead == 9 && maiorStatusLead >= 5) // Agendamento
            {
                throw new BeltaroException("Agendamento não foi realizado, pois já se encontra em negociação");
            }
        }

        /// <summary>
        /// Only leads whose highest status is at most 2, or exactly 4, can be discarded, and 4
        /// passes with no further check. At 2 or less, a channel counts when the client has it (a
        /// non-empty home e-mail, a phone number above zero) and its attempt count is positive.
        /// Each such channel must already have that many status-2 attempts.
        /// </summary>
        public void ValidaDescarteLANRERIA(int Empresa, int Revenda, long Contato, LanreriaParametroModel resultLANRERIAParametro, int maiorStatusLead)
        {
            if (maiorStatusLead <= 2)
            {
                string lSql = @"select FC.E_MAIL_CASA Email, 
                                                 coalesce (FC.CELULAR, FC.TELEFONE) Telefone
                                            from CAC_CONTATO CC
                                                 inner join FAT_CLIENTE FC
                                                    on (FC.CLIENTE = CC.CLIENTE)
                                           where CC.EMPRESA = :Empresa
                                             and CC.REVENDA = :Revenda
                                             and CC.CONTATO = :Contato";

                var resultSelect = DbContext.Obter<LANRERIAContatoModel>(lSql, new { Empresa, Revenda, Contato }, transaction);

                bool clientePossuiEmail = !string.IsNullOrEmpty(resultSelect.Email);

                // Telefone is compared as a number, so a number of zero counts as no phone.
                bool clientePossuiTelefone = resultSelect.Telefone > 0;

                //não virá 0 do banco - por default é 3
                if ((clientePossuiTelefone && resultLANRERIAParametro.TentativasTelefone > 0) ||
                       (clientePossuiEmail && resultLANRERIAParametro.TentativasEmail > 0))
                {

                    string lSqlSelect = @"select FLC.CONTATO Contato,
                                                             sum(case when FAL.COD_MOTIVO_LEAD = 1 then 1 else 0 end) QtdTelefone,
                                                             sum(case when FAL.COD_MOTIVO_LEAD = 2 then 1 else 0 end) QtdEmail
                                                        from LANRERIA_LEAD_CONTATO FLC,
                                                             LANRERIA_ATUALIZACOES_LEAD FAL
                                                       where FLC.ID_LEAD_LANRERIA = FAL.ID_LEAD_LANRERIA
                                                         and FLC.EMPRESA = :Empresa
                                                         and FLC.REVENDA = :Revenda
                                                         and FLC.CONTATO = :Contato
                                                         and coalesce(FAL.CODIGO_RETORNO,'X') ='X'
                                                         and FAL.STATUS_LEAD = 2  
                                                       group by FLC.CONTATO";

                    // Counts status-2 updates without CODIGO_RETORNO per motive, with 1 as phone
                    // and 2 as e-mail. With no such rows, a new empty model is used instead of
                    // null.
                    var resultTentativa = DbContext.Obter<LANRERIAValidaDescarteResultModel>(lSqlSelect, new { Empresa, Revenda, Contato }, transaction) ?? new LANRERIAValidaDescarteResultModel();

                    // Checked first so that a client short on both channels gets one message
                    // naming both. For example, with 3 phone and 2 e-mail attempts required and 1
                    // and 0 done, both channels present, the combined message is thrown.
                    if (resultTentativa.QtdTelefone < resultLANRERIAParametro.TentativasTelefone & clientePossuiTelefone == true &&
                        resultTentativa.QtdEmail < resultLANRERIAParametro.TentativasEmail & clientePossuiEmail == true)
                    {
                        throw new BeltaroException($"Descarte não permitido antes de efetuar {resultLANRERIAParametro.TentativasTelefone} tentativa(s) de contato por " +
                                                   $"Telefone e {resultLANRERIAParametro.TentativasEmail} por E-mail.");
                    }

                    if (resultTentativa.QtdTelefone < resultLANRERIAParametro.TentativasTelefone & clientePossuiTelefone == true)
                    {
                        throw new BeltaroException($"Descarte não permitido antes de efetuar {resultLANRERIAParametro.TentativasTelefone} tentativa(s) de contato por Telefone.");
                    }

                    if (resultTentativa.QtdEmail < resultLANRERIAParametro.TentativasEmail & clientePossuiEmail == true)
                    {
                        throw new BeltaroException($"Descarte não permitido antes de efetuar {resultLANRERIAParametro.TentativasEmail} tentativa(s) de contato por E-mail.");
                    }
                }
            }
            else if (maiorStatusLead >= 3 && maiorStatusLead != 4)
            {
                throw new BeltaroException("Descarte não permitido para clientes com contato realizado. Utilize a Venda Perdida.");
            }
        }

        /// <summary>
        /// Reads the cached flag of the given instance, so that instance's Empresa and Revenda
        /// decide the result, not this one's.
        /// </summary>
        public bool IntegraCRMFCA(LanreriaParametroModulo lanreriaParametroModulo)
        {
            return lanreriaParametroModulo.UtilizaIntegracaoCrm == "S";
        }

        /// <summary>
        /// Builds a new instance on each call, so the flag is queried again every time.
        /// </summary>
        public bool IntegraCRMFCA(int Empresa, int Revenda)
        {
            LanreriaParametroModulo lanreriaParametroModulo = new LanreriaParametroModulo(Empresa, Revenda, DbContext, transaction);

            return lanreriaParametroModulo.UtilizaIntegracaoCrm == "S";
        }

        /// <summary>
        /// True when the contact has a LANRERIA_LEAD_CONTATO row that also exists in CAC_CONTATO.
        /// The scalar is the contact number itself, so the test relies on it being above zero.
        /// </summary>
        public bool IsContatoLeads(int Empresa, int Revenda, long Contato)
        {
            string lSql = @"SELECT FLC.CONTATO
                                      FROM LANRERIA_LEAD_CONTATO FLC
                                     INNER JOIN CAC_CONTATO CC ON
                                     FLC.EMPRESA = CC.EMPRESA
                                     AND FLC.REVENDA = CC.REVENDA
                                     AND FLC.CONTATO = CC.CONTATO
                                     WHERE FLC.EMPRESA = :Empresa
                                       AND FLC.REVENDA = :Revenda
                                       AND FLC.CONTATO = :Contato";

            return DbContext.ObterScalar<int>(lSql, new { Empresa, Revenda, Contato }, transaction) > 0;
        }

        /// <summary>
        /// True only when the GER_REVENDA row has USA_INTEGRACAO_FINAN_ITAU = 'S', a positive
        /// CPFCNPJ_AUTORIZADO_CREDLINE and a non-null WS_CAPTURA_LEADS_ITAU. With no matching row,
        /// the select returns nothing and the result is false.
        /// </summary>
        public bool UtilizaIntegracaoItau(int Empresa, int Revenda)
        {
            string lSql = @"select 'S'
                                     from GER_REVENDA 
                                   where EMPRESA = :Empresa
                                     and REVENDA = :Revenda
                                     and USA_INTEGRACAO_FINAN_ITAU = 'S'
                                     and CPFCNPJ_AUTORIZADO_CREDLINE > 0 
                                     and WS_CAPTURA_LEADS_ITAU is not null ";

            return DbContext.ExecuteScalar<string>(lSql, new { Empresa, Revenda }, transaction) == "S";

        }

        /// <summary>
        /// True only when UTILIZA_AGENDAMENTO_ONLINE_LANRERIA is exactly 'S' for the given keys.
        /// </summary>
        public bool UtilizaAgendamentoOnlineLanreria(int empresa, int revenda)
        {
            string lSql = @"select UTILIZA_AGENDAMENTO_ONLINE_LANRERIA from LANRERIA_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda";

            return DbContext.ExecuteScalar<string>(lSql, new { empresa, revenda }, transaction) == "S";
        }
    }
}
