/*
 * Reads and writes CAC_CONTATO rows for one company (EMPRESA) and dealership (REVENDA): externally
 * keyed records located by DDT id or lead code, predicted-sale contacts, complaint contacts,
 * visit-registration closing and rescheduling. Creation methods chain work: NovoContato inserts
 * the contact, then a first providencia (and, for predicted sales, an interest) is written through
 * sibling modules that are created lazily and given this module's DbContext. Most write methods
 * take an optional IDbTransaction and pass it on, so a caller can group a contact, its interest
 * and its providencia in one unit. Some helpers build sibling modules without DbContext, so their
 * work runs outside that transaction.
 */
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Xml.Serialization;

namespace MelveLin.CRM.Modulo
{
    public partial class CacContatoModulo : BaseModulo, ICacContatoModulo
    {
        /// <summary>
        /// Rewrites description, direction and DDT id, and sets every ENVIADO_FL flag back to 'N'.
        /// The two COALESCE columns keep any value already stored: NOVO_USADO falls back to 'N' and
        /// the lead code is only filled in while the column is still null, so a later call cannot
        /// replace an earlier lead code.
        /// </summary>
        public void AtualizaRegistroDrabetixDealer(int empresa, int revenda, long contato, string ativoPassivo, string descricaoContato, int usuario, DateTime? dtaVisita, string idDdt, string idLead)
        {
            var sql = @"
                            UPDATE 
                                CAC_CONTATO
                            SET 
                                ATIVO_PASSIVO =          :AtivoPassivo,
                                DES_CONTATO   =          :DescricaoContato,
                                ID_DDT =                 :IdDdt,
                                ENVIADO_FL001 = 'N',
                                ENVIADO_FL003 = 'N',
                                ENVIADO_FL005 = 'N',
                                ENVIADO_FL008 = 'N',
                                ENVIADO_FL009 = 'N',
                                NOVO_USADO = COALESCE(NOVO_USADO, 'N'),
                                CODIGO_LEAD_NA_RENAULT = COALESCE(CODIGO_LEAD_NA_RENAULT, :IdLead)
                            WHERE
                                EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND CONTATO = :Contato
                            ";

            DbContext.Execute(sql, new { Empresa = empresa, Revenda = revenda, Contato = contato, AtivoPassivo = ativoPassivo, DescricaoContato = descricaoContato, IdDdt = idDdt, IdLead = idLead });

            // A visit providencia is added only when a visit date is given and no CAC_PROVIDENCIA
            // row of this contact has that exact DTA_PROVIDENCIA. Calling again with the same date
            // therefore adds nothing, while a different date adds a second one. The update above
            // has already run whatever this check finds.
            if (dtaVisita != null && !ExisteRegistro("CAC_PROVIDENCIA", "EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato AND DTA_PROVIDENCIA = :dtaVisita", new { empresa, revenda, contato, dtaVisita = dtaVisita.Value }))
                IncluiVisitaProvidenciaDrabetixDealer(contato, empresa, revenda, usuario, dtaVisita.Value);
        }

        private void IncluiVisitaProvidenciaDrabetixDealer(long contato, int empresa, int revenda, int usuario, DateTime dtaVisita)
        {
            // The providencia module is built here without this module's DbContext, unlike the
            // lazily shared instances used further down.
            var cacProvidenciaModulo = new CacProvidenciaModulo();
            cacProvidenciaModulo.IncluiProvidenciaDrabetixDealer(empresa, revenda, contato, usuario, dtaVisita);
        }

        /// <summary>
        /// Builds the WHERE clause from whichever keys are present and ORs them together. With only
        /// a DDT id the result is "(ID_DDT = :IdDdt)"; with both keys it is "(ID_DDT = :IdDdt OR
        /// lead-code = :IdLead)".
        /// </summary>
        public long ObterContatoDrabetixDealer(int empresa, int revenda, string idDdt, string idLead = null)
        {
            string sqlCommand = @"
                        SELECT 
                            CONTATO 
                        FROM CAC_CONTATO 
                        WHERE EMPRESA = :Empresa 
                        AND REVENDA = :Revenda 
                        AND (  
            ";

            if (!string.IsNullOrEmpty(idDdt))
            {
                sqlCommand += "ID_DDT = :IdDdt";
            }

            // The DDT id counts as present when it is not empty, but the lead code must hold a
            // non-blank character. A lead code of "  " is therefore ignored, while a DDT id of "
            // " is still matched.
            if (!string.IsNullOrWhiteSpace(idLead))
            {
                if(!string.IsNullOrEmpty(idDdt))
                    sqlCommand += " OR ";

                sqlCommand += " CODIGO_LEAD_NA_RENAULT = :IdLead";
            }

            // When neither key is usable the clause becomes "(1 = 0)", which matches no row
            // instead of leaving an unbalanced parenthesis. Both parameters are always bound, even
            // when the SQL does not use them.
            sqlCommand += (string.IsNullOrEmpty(idDdt) && string.IsNullOrWhiteSpace(idLead)) ? "1 = 0)" : ")";

            return DbContext.ObterScalar<long>(sqlCommand, new { Empresa = empresa, Revenda = revenda, IdDdt = idDdt, IdLead = idLead });
        }

        public string ObterDesContatoDrabetixDealer(int empresa, int revenda, string idDdt)
        {
            // Looks up by DDT id alone. Unlike ObterContatoDrabetixDealer, the lead code is not
            // consulted.
            return DbContext.ObterScalar<string>("SELECT DES_CONTATO FROM CAC_CONTATO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ID_DDT = :IdDdt",
                new { Empresa = empresa, Revenda = revenda, IdDdt = idDdt });
        }

        public void AtualizaRegistroDrabetixDealerTestDrive(CacContatoTestDriveModel cacTestDriveModel)
        {
            try
            {
                // Only ENVIADO_FL005 is reset here, whereas AtualizaRegistroDrabetixDealer resets
                // all five flags. Rows are matched by DDT id rather than by contact number.
                string sqlCommand = @"UPDATE CAC_CONTATO
                            SET 
                                DES_CONTATO   = :DesContato,
                                ENVIADO_FL005 = 'N' ";

                sqlCommand +=  @" WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND ID_DDT = :IdDdt ";

                DbContext.Execute(sqlCommand, new
                {
                    DesContato = cacTestDriveModel.DescricaoContato,
                    cacTestDriveModel.Empresa,
                    cacTestDriveModel.Revenda,
                    cacTestDriveModel.IdDdt
                });
            }
            catch (Exception e)
            {
                // Any failure reaches the caller as an ArgumentException whose text is the
                // formatted message from ExceptionManager.
                throw new ArgumentException("Erro ao Atualizar CAC_CONTATO " + ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e));
            }
            
        }

        public long NovoContatoVendaPrevista(CacDetalheContatoModel contatoOrigem, int pDepartamento, int pUsuario, CacInteresseModel interesse, bool origemRegistroVisita = true, IDbTransaction transaction = null)
        {
            // The new contact records the origin contact's number and copies its client, type,
            // subtype, form, traffic origin and attendance data. Its opening time is passed as a
            // minute-precision "yyyy-MM-dd HH:mm" string. The cast requires any supplied
            // transaction to derive from DbTransaction; a null passes through as null.
            long contato = NovoContato("A", "Contato de Venda Prevista", "P", "V", pDepartamento, contatoOrigem.TipoContato, contatoOrigem.SubtipoContato,
                pUsuario, pUsuario, contatoOrigem.Cliente, contatoOrigem.FormaContato, contatoOrigem.OrigemTrafego, contatoOrigem.Empresa, contatoOrigem.Revenda,
                contatoOrigem.Contato, DateTime.Now.ToString("yyyy-MM-dd HH:mm"), Convert.ToString(contatoOrigem.TipoAtendimento),
                Convert.ToString(contatoOrigem.TipoTrafego), 0, 0, false, false, null, null, (DbTransaction)transaction);

            // The sibling module is created once and kept, and it receives this DbContext so the
            // interest is written through the same context as the contact.
            if (cacInteresseModulo == null)
                cacInteresseModulo = new CacInteresseModulo(DbContext);

            // These assignments change the caller's interest object, so after the call it carries
            // the new contact's keys.
            interesse.Empresa = contatoOrigem.Empresa;
            interesse.Revenda = contatoOrigem.Revenda;
            interesse.Contato = contato;

            cacInteresseModulo.PostInteresseSimplificado(interesse, transaction);

            if (cacProvidenciaModulo == null)
                cacProvidenciaModulo = new CacProvidenciaModulo(DbContext);

            // Every predicted-sale contact starts with providencia number 1, passive ('P'), dated
            // now. Its negotiated value is copied from the interest price.
            CacProvidenciaColumnModel cacProvidencia = new CacProvidenciaColumnModel()
            {
                Empresa = contatoOrigem.Empresa,
                Revenda = contatoOrigem.Revenda,
                Contato = contato,
                Providencia = 1,
                Usuario = pUsuario,
                UsuarioEncaminhado = pUsuario,
                FormaContato = contatoOrigem.FormaContato,
                TipoProvidencia = 'C',
                SubTipoProvidencia = 'N',
                AtivoPassivo = 'P',
                AgendaTipoProv = null,
                DesProvidencia = null,
                DtaProvidencia = DateTime.Now,
                PossibilidadeFechar = 0,
                Motivo = null,
                Concessionaria = null,
                VlrNegociado = interesse.Preco
            };

            // Only visit-registration callers get the fixed description; otherwise DesProvidencia
            // stays null.
            if (origemRegistroVisita)
            {
                cacProvidencia.DesProvidencia = "Contato aberto pelo registro de visita";
            }

            cacProvidenciaModulo.IncluiCacProvidencia(cacProvidencia, (DbTransaction)transaction);

            return contato;
        }

        public long NovoContatoVendaPrevista(int pEmpresa, int pRevenda, long pContatoOrigem, int pDepartamento, int pUsuario, CacInteresseModel interesse, bool origemRegistroVisita = true, IDbTransaction transaction = null)
        {
            // Loads the origin contact's details first, then delegates, so both overloads create
            // identical records.
            CacDetalheContatoModel contatoOrigem = DadosContato(pEmpresa, pRevenda, pContatoOrigem);

            return NovoContatoVendaPrevista(contatoOrigem, pDepartamento, pUsuario, interesse, origemRegistroVisita, transaction);
        }

        public bool ExisteRegistro(int pEmpresa, int pRevenda, long pContato, bool pAberto = false)
        {
            // With pAberto the row must also be open (SITUACAO 'A'). A contact closed by
            // FinalizaContatoRegistroVisita ('F') then counts as absent.
            string comple = pAberto ? " and SITUACAO = 'A' " : string.Empty;

            return ExisteRegistro("CAC_CONTATO", "EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato " + comple, new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato });
        }

        public void ReagendaContatoVendaPrevista(CacContatoReagendaVendaPrevistaModel registro, IDbTransaction transaction = null)
        {
            // Matches on CONTATO_ORIGEM, so every contact derived from the given origin is
            // rescheduled, not the origin itself. Parameter names bind to the properties of the
            // registro model.
            string comple = @"Update CAC_CONTATO Set
                                DTA_NOVO_CONTATO = :DtaNovoContato,
                                MELHOR_PERIODO = :MelhorPeriodo,
                                FORMA_CONTATO_NOVO = :FormaContatoNovo,
                                MELHOR_HORARIO = :HoraNovoContato
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and CONTATO_ORIGEM = :ContatoOrigem";

            DbContext.Execute(comple, registro, transaction);
        }

        public void NovoContatoReclamacao(CacParametroRegistroVisitaModel pParametros, int pEmpresa, int pRevenda, long pContatoOrigem, int pCliente, string pDescricao, string pMensagem, int pDepartamento, int pUsuario, List<int> pUsuariosDestino, IDbTransaction transaction = null)
        {
            // Without destination users nothing is read or written.
            bool processar = pUsuariosDestino != null && pUsuariosDestino.Count > 0;

            if (processar)
            {
                // Parameters are loaded only when the caller did not supply them. When the company
                // has no contact configuration, the whole method does nothing.
                if (pParametros == null)
                {
                    if (cacParametroModulo == null)
                        cacParametroModulo = new CacParametroModulo();

                    pParametros = cacParametroModulo.ObterParametrosRegistroVisita(pEmpresa, pRevenda);
                }

                if (pParametros.PossuiConfiguracaoContato)
                {
                    // Each destination user gets a separate contact and providencia. For example,
                    // three users yield three contacts, each numbered providencia 1, all sharing
                    // one message.
                    foreach (int intUsuarioDestino in pUsuariosDestino)
                    {
                        long intNovoContato = NovoContato("A", pDescricao, "A", "V", pDepartamento, pParametros.TipoContatoRegVis.Value, pParametros.SubTipoContatoRegVis.Value,
                                                        pUsuario, intUsuarioDestino, pCliente, pParametros.FormaContatoRegVis.Value, pParametros.OrigemTrafegoRegVis,
                                                        pEmpresa, pRevenda, pContatoOrigem, "0", "", "", 0, 0, false, false, null, null, (DbTransaction)transaction);

                        //Faz um update na data de abertura do contato(DTA_CONTATO) e forma contato(FORMA_CADASTRO)
                        var parametrosUpdate = new
                        {
                            DtaContato = DateTime.Now,
                            Empresa = pEmpresa,
                            Revenda = pRevenda,
                            Contato = intNovoContato
                        };

                        // Runs right after NovoContato to stamp the current time as the opening
                        // date and mark the registration form as 'A'.
                        string comple = @"Update CAC_CONTATO 
                                        Set DTA_CONTATO = :DtaContato,
                                            FORMA_CADASTRO = 'A'
                                       Where EMPRESA = :Empresa
                                        and REVENDA = :Revenda
                                        and CONTATO = :Contato";

                        DbContext.Execute(comple, parametrosUpdate, transaction);

                        if (cacProvidenciaModulo == null)
                            cacProvidenciaModulo = new CacProvidenciaModulo(DbContext);

                        // The providencia is active ('A'), open ('N'), flagged as a complaint
                        // ('S') and forwarded to the destination user. It is still recorded as
                        // created by pUsuario.
                        CacProvidenciaColumnModel cacProvidencia = new CacProvidenciaColumnModel()
                        {
                            Empresa = pEmpresa,
                            Revenda = pRevenda,
                            Contato = intNovoContato,
                            Providencia = 1,
                            Usuario = pUsuario,
                            UsuarioEncaminhado = intUsuarioDestino,
                            FormaContato = pParametros.FormaContatoRegVis.Value,
                            TipoProvidencia = 'C',
                            SubTipoProvidencia = 'N',
                            AtivoPassivo = 'A',
                            AgendaTipoProv = null,
                            DesProvidencia = pMensagem,
                            DtaProvidencia = DateTime.Now,
                            PossibilidadeFechar = 0,
                            Motivo = null,
                            Concessionaria = null,
                            VlrNegociado = null,
                            ProvidenciaEncerrada = 'N',
                            Reclamacao = 'S'
                        };

                        cacProvidenciaModulo.IncluiCacProvidencia(cacProvidencia, (DbTransaction)transaction);
                    }
                }
            }  
        }

        public void FinalizaContatoRegistroVisita(int pEmpresa, int pRevenda, long pContato, int pNroContato, IDbTransaction transaction = null)
        {
            // Closes the contact ('F') with result 'O' and the current time, storing pNroContato
            // in CONTATO_CLIENTE.
            var sqlCommand = @"Update CAC_CONTATO Set
                                SITUACAO = 'F',
                                DTA_FECHAMENTO = :DtaFechamento,
                                RESULTADO = 'O',
                                FORMA_CADASTRO = 'A',
                                CONTATO_CLIENTE = :NroContato
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and CONTATO = :Contato";

            var registro = new
            {
                Empresa = pEmpresa,
                Revenda = pRevenda,
                Contato = pContato,
                NroContato = pNroContato,
                DtaFechamento = DateTime.Now
            };

            DbContext.Execute(sqlCommand, registro, transaction);
        }

        /// <summary>
        /// Code of the contact form with this description (the CRM callers pass "TELA", "SHOW"); CacFormaContatoModulo holds the lookup.
        /// </summary>
        public int ObterFormaContato(int empresa, string descricaoFormaContato)
        {
            // A fresh module is created on every call and does not receive this DbContext or any
            // transaction.
            return new CacFormaContatoModulo().ObterFormaContato(empresa, descricaoFormaContato);
        }

        public int ObterFormaContato(int pEmpresa, int pRevenda, long pContato, IDbTransaction transaction = null)
        {
            string comple = "Select FORMA_CONTATO From CAC_CONTATO" +
                            " Where EMPRESA = :Empresa" +
                            " and REVENDA = :Revenda" +
                            " and CONTATO = :Contato";

            // Reads the stored form of an existing contact, inside the caller's transaction when
            // one is given.
            return DbContext.ObterScalar<int>(comple, new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato }, transaction);
        }

        public void ReagendaContato(int pEmpresa, int pRevenda, long pContato, DateTime pDtaNovoContato, IDbTransaction transaction = null)
        {
            string comple = "Update CAC_CONTATO Set" +
                            " DTA_NOVO_CONTATO = :DtaNovoContato " +
                            " Where EMPRESA = :Empresa" +
                            " and REVENDA = :Revenda" +
                            " and CONTATO = :Contato";

            var registro = new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato, DtaNovoContato = pDtaNovoContato };

            // Without a transaction the update goes through the Conexao singleton's ManipulasiData
            // instead of DbContext. With one, it runs on DbContext so it joins that transaction.
            if (transaction == null)
            {
                Conexao.GetInstance().ManipulasiData(comple, registro);
            }
            else
            {
                DbContext.Execute(comple, registro, transaction);
            }
        }

        public bool ExisteRegistroContatoOrigem(int pEmpresa, int pRevenda, long pContatoOrigem, IDbTransaction transaction = null)
        {
            // True when at least one contact was derived from the given origin, the same rows that
            // ReagendaContatoVendaPrevista updates.
            return ExisteRegistro("CAC_CONTATO", "EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO_ORIGEM = :ContatoOrigem", new { Empresa = pEmpresa, Revenda = pRevenda, ContatoOrigem = pContatoOrigem }, transaction);
        }
    }
}
