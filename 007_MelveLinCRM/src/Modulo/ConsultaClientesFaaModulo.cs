/*
 * Looks up billing customers for a CRM contact screen, decides whether a new sales contact may be
 * opened for a chosen customer, and records that contact, its interest and vehicle-exchange
 * entries. Queries are built as SQL text with named parameters and run through the DbContext
 * inherited from BaseModulo, and the CacInteresse helper gets that same context when it is built.
 * Where the user must answer a question, a method throws a BeltaroException carrying a dialog
 * model. Once the matching request field is non-empty, a later call goes past that step. Screen
 * start-up is put together by InicializaFaa from private helpers whose call order decides which
 * labels and values win, and saving interest or exchange data validates first and raises one
 * exception listing every missing field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Oficina.Modulo;
using MelveLin.Fabrica.Renault.Modulo;
using Microsoft.IdentityModel.Tokens;

namespace MelveLin.CRM.Modulo
{
    /// <summary>
    /// Each public method works on request models and either returns results or throws a
    /// BeltaroException with a message or a dialog. No state is kept between calls besides the
    /// DbContext and CacInteresse.
    /// </summary>
    public class ConsultaClientesFaaModulo : BaseModulo
    {
        /// <summary>
        /// Helper for the CAC_INTERESSE record. Interest reads, inserts and updates below are
        /// delegated to it, and it is built on the same DbContext as this instance.
        /// </summary>
        private readonly CacInteresseModulo CacInteresse;

        /// <summary>
        /// Chains to the other constructor with a null context. What BaseModulo does with null
        /// decides which DbContext both this class and CacInteresse end up with.
        /// </summary>
        public ConsultaClientesFaaModulo() : this(null) { }

        public ConsultaClientesFaaModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            // Uses the base class's DbContext property rather than the argument, so CacInteresse
            // receives whatever context BaseModulo settled on, including when null was passed.
            CacInteresse = new CacInteresseModulo(DbContext);
        }

        /// <summary>
        /// Builds one SQL query from whichever search fields are filled, each adding an AND
        /// condition, and returns the matching customers ordered by name. A phone or area code
        /// switches the query to a three-branch UNION, so commercial phones of individuals and
        /// landlord phones of companies also match. An empty result raises a yes/no dialog about
        /// adding a customer, unless PerguntaIncluirNovoCliente already holds an answer; in that
        /// case the empty list is returned.
        /// </summary>
        public List<ResultadoConsultaClientesFaaModel> PesquisaClientesFaa(ParametrosConsultaClientesFaaModel consulta)
        {
            // Holds the AND fragments shared by every branch of the final query. It starts empty,
            // so a search by phone alone adds no general condition.
            string filtroBaseNovo = "";
            // The phone and area-code fragments come in three variants, one per UNION branch,
            // because each branch checks different columns: the customer's own phone, cell and
            // fax; the individual's commercial phone; or the company's landlord phone.
            string telefoneFaa = "";
            string dddFaa = "";

            string telefoneFaaPf = "";
            string dddFaaPf = "";

            string telefoneFaaPj = "";
            string dddFaaPj = "";

            // Customer code behind the given contact number. It stays null when no contact number
            // is sent, and the ClienteContato parameter is then bound but not referenced.
            string clienteContato = null;

            // A non-empty value means the add-customer question was already answered, which
            // suppresses the dialog on an empty result.
            string mensagemQuestion = consulta.PerguntaIncluirNovoCliente;

            // Empresa and Revenda are not counted here, so at least one of these seven search
            // fields must be filled before anything is queried.
            if (string.IsNullOrEmpty(consulta.Nome) &&
                    consulta.Contato == null &&
                    consulta.Cliente == null &&
                    string.IsNullOrEmpty(consulta.CpfCnpj) &&
                    string.IsNullOrEmpty(consulta.Email) &&
                    consulta.DDD == null &&
                    consulta.Telefone == null)
            {
                throw new BeltaroException("Para realizar a pesquisa, preencha um dos campos disponíveis.");
            }

            if (!string.IsNullOrEmpty(consulta.Nome))
            {
                // Prefix match: the Nome parameter gets a trailing % below, so "SIL" finds every
                // name starting with SIL.
                filtroBaseNovo = filtroBaseNovo + " AND FC.NOME LIKE :Nome ";
            }

            if (consulta.Cliente != null)
            {
                // Exact code match. If a contact number is also given, the condition added for the
                // contact's customer must hold as well.
                filtroBaseNovo += " AND FC.CLIENTE = :Cliente";
            }

            if (consulta.Contato != null)
            {
                // Highest contact number recorded for this company and dealer. It is used only as
                // an upper bound for the number typed in.
                var sqlContatoExiste = @"SELECT MAX(CONTATO)
                                FROM CAC_CONTATO
                               WHERE EMPRESA = :Empresa
                                 AND REVENDA = :Revenda";

                var contatoExistente = DbContext.ExecuteScalar<long?>(sqlContatoExiste, new { consulta.Empresa, consulta.Revenda });
                // Only numbers above the maximum are rejected. With a maximum of 120, contact 150
                // throws, while 100 passes even if no such row exists. A null maximum makes the
                // lifted comparison false, so nothing is thrown.
                if (contatoExistente < consulta.Contato)
                {
                    throw new BeltaroException("O contato informado não existe.");
                }

                var sqlContatoCliente = @"SELECT CLIENTE
                                FROM CAC_CONTATO
                               WHERE EMPRESA = :Empresa
                                 AND REVENDA = :Revenda
                                 AND CONTATO = :Contato";
                // Returns null when the contact row is missing. The filter then compares
                // FC.CLIENTE with NULL, which is never true in SQL, so the search returns no rows.
                clienteContato = DbContext.ExecuteScalar<string>(sqlContatoCliente, new { consulta.Empresa, consulta.Revenda, consulta.Contato });
                filtroBaseNovo += " AND FC.CLIENTE = :ClienteContato";
            }

            if (!string.IsNullOrEmpty(consulta.Email))
            {
                // Both e-mail columns share the prefix-matched Email parameter, so a customer
                // matches if either address starts with the text given.
                filtroBaseNovo += " AND (FC.E_MAIL_CASA LIKE :Email\n                                       OR FC.E_MAIL_TRABALHO LIKE :Email) ";
            }

            if (consulta.DDD != null)
            {
                // The area code may match any of the three customer phone columns, while the
                // individual and company variants each check a single column.
                dddFaa = " AND (FC.DDD_TELEFONE = :DDD\n                             OR FC.DDD_CELULAR = :DDD\n                             OR FC.DDD_FAX = :DDD) ";
                dddFaaPf = " and FPF.DDD_COMERCIAL = :DDD ";
                dddFaaPj = " and FPJ.DDD_LOCADOR = :DDD ";
            }

            if (consulta.Telefone != null)
            {
                // Same pattern as the area code: the number may sit in phone, cell or fax for the
                // customer branch, and in one column for each of the other two branches.
                telefoneFaa = " AND (FC.TELEFONE = :Telefone\n                                  OR FC.CELULAR = :Telefone\n                                  OR FC.FAX = :Telefone) ";
                telefoneFaaPf = " and FPF.TELEFONE_COMERCIAL = :Telefone ";
                telefoneFaaPj = " and FPJ.TELEFONE_LOCADOR = :Telefone ";
            }

            if (!string.IsNullOrEmpty(consulta.CpfCnpj))
            {
                // A null PessoaFisica means the person type is unknown, so both documents are
                // tried: an exact CPF, or a CNPJ starting with the digits given.
                if (consulta.PessoaFisica == null)
                {
                    filtroBaseNovo += " AND (FPF.CPF = :CpfCnpj\n                                       OR FPJ.CGC LIKE :CpfCnpjInicio)";
                }
                else if ((bool)consulta.PessoaFisica)
                {
                    // True searches only individuals, by exact CPF. Partial CPFs find nothing.
                    filtroBaseNovo += " AND FPF.CPF = :CpfCnpj ";
                }
                else
                {
                    // False searches only companies, by CNPJ prefix, so a partial number finds
                    // every CNPJ that starts with it.
                    filtroBaseNovo += " AND FPJ.CGC LIKE :CpfCnpjInicio ";
                }
            }

            string sql;
            // Searches by phone or area code need the UNION form. A plain search uses the single
            // LEFT JOIN query below.
            if (consulta.Telefone != null || consulta.DDD != null)
            {
                // FC.CLIENTE = FC.CLIENTE holds for every row with a code, which lets each
                // fragment start with AND. UNION drops only rows identical in every column, so a
                // customer matched by two branches is listed once only if both rows carry the same
                // CPF and CNPJ values.
                sql = "SELECT FC.NOME Nome,\n                                FC.CLIENTE Cliente,\n                                FC.LOGRADOURO_ENTREGA Endereco,\n                                FC.MUNICIPIO_ENTREGA Municipio,\n                                FC.UF_ENTREGA UF,\n                                FPF.CPF CPF,\n                                FPJ.CGC CNPJ\n                           FROM FAT_CLIENTE FC\n                      LEFT JOIN FAT_PESSOA_FISICA FPF ON (FC.CLIENTE = FPF.CLIENTE)\n                      LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON (FC.CLIENTE = FPJ.CLIENTE)\n                          WHERE FC.CLIENTE = FC.CLIENTE " + filtroBaseNovo + dddFaa + telefoneFaa + " union \n                          SELECT FC.NOME Nome,\n                                FC.CLIENTE Cliente,\n                                FC.LOGRADOURO_ENTREGA Endereco,\n                                FC.MUNICIPIO_ENTREGA Municipio,\n                                FC.UF_ENTREGA UF,\n                                FPF.CPF CPF,\n                                null CNPJ\n                           FROM FAT_CLIENTE FC\n                      INNER JOIN FAT_PESSOA_FISICA FPF ON (FC.CLIENTE = FPF.CLIENTE)\n                          WHERE FC.CLIENTE = FC.CLIENTE " + filtroBaseNovo + dddFaaPf + telefoneFaaPf + " union \n                          SELECT FC.NOME Nome,\n                                FC.CLIENTE Cliente,\n                                FC.LOGRADOURO_ENTREGA Endereco,\n                                FC.MUNICIPIO_ENTREGA Municipio,\n                                FC.UF_ENTREGA UF,\n                                null CPF,\n                                FPJ.CGC CNPJ\n                           FROM FAT_CLIENTE FC\n                      INNER JOIN FAT_PESSOA_JURIDICA FPJ ON (FC.CLIENTE = FPJ.CLIENTE)\n                          WHERE FC.CLIENTE = FC.CLIENTE " + filtroBaseNovo + dddFaaPj + telefoneFaaPj + " ORDER BY Nome";
            }
            else
            {
                // Without phone filters both person tables are left-joined, so customers with
                // neither record still appear, with CPF and CNPJ null.
                sql = "SELECT FC.NOME Nome,\n                                FC.CLIENTE Cliente,\n                                FC.LOGRADOURO_ENTREGA Endereco,\n                                FC.MUNICIPIO_ENTREGA Municipio,\n                                FC.UF_ENTREGA UF,\n                                FPF.CPF CPF, \n                                FPJ.CGC CNPJ\n                           FROM FAT_CLIENTE FC\n                      LEFT JOIN FAT_PESSOA_FISICA FPF ON (FC.CLIENTE = FPF.CLIENTE)\n                      LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON (FC.CLIENTE = FPJ.CLIENTE) \n                          WHERE FC.CLIENTE = FC.CLIENTE " + filtroBaseNovo + " ORDER BY Nome";
            }

            // Every parameter is bound even when its fragment was not added. Nome and Email get a
            // trailing % for prefix matching. For a null Nome, C# concatenation gives just "%",
            // but that parameter is then not referenced.
            var dados = DbContext.ObterLista<ResultadoConsultaClientesFaaModel>(sql, new
            {
                consulta.Cliente,
                consulta.DDD,
                consulta.Telefone,
                Nome = consulta.Nome + "%",
                Email = consulta.Email + "%",
                consulta.CpfCnpj,
                CpfCnpjInicio = consulta.CpfCnpj + "%",
                ClienteContato = clienteContato
            });

            if (dados.Count > 0)
            {
                return dados;
            }
            else if (string.IsNullOrEmpty(mensagemQuestion))
            {
                // No rows and no stored answer: the yes/no dialog travels inside the exception, so
                // the caller gets no list on this path.
                BeltaroDialogConfirmationModel modeloDeDialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Nenhum cliente encontrado com os parâmetros informados.\r\nDeseja incluir um novo cliente?");

                throw new BeltaroException("Operação necessita de confirmação", modeloDeDialogo);
            }

            // Reached only when the list is empty and the question was already answered, so the
            // caller receives an empty list instead of the dialog.
            return dados;
        }


        /// <summary>
        /// Decides whether a new sales contact may be opened for model.ClienteSelecionadoCodigo,
        /// returning true or false or throwing to show a dialog or an error. When CAC_PARAMETRO
        /// blocks contacts per customer, an open vehicle contact held by a seller leads to
        /// questions about confirming it, notifying that seller or recording a customer return,
        /// each answered through model.Perguntas on later calls. Once permission is granted,
        /// dealers with the integration flag must also pass phone, e-mail and document checks on
        /// the customer record.
        /// </summary>
        public bool PodeIncluirNovoContato(IncluirNovoContatoModel model)
        {
            // Current moment, embedded as a literal in the return-record statement text built
            // further down.
            DateTime dataAtual = DateTime.Now;

            // Database kind as text. It is used for the date literal and to choose the cast type
            // name in the customer data query.
            string tipoBanco = DbContext.IsOracle() ? BancoDeDados.ORACLE.ToString() : BancoDeDados.SQLSERVER.ToString();

            FuncoesGerais funcoesGerais = new FuncoesGerais();
            // Stays false when no CAC_PARAMETRO row exists for the company and dealer, so the
            // method then returns false without any dialog.
            var permissao = false;
            // Set when the contact has been forwarded to a seller other than the original one. The
            // notification and the return-record text then name the forwarded seller.
            bool usarOutroVendedor = false;
            var mensagem = "";

            string sql = @"SELECT BLOQUEIO_CONTATO_POR_CLIENTE BloqueioContatoPorCliente,
                                       PESQ_CONTATO_OUTRAS_REV PesqContatoOutrasRev
                                  FROM CAC_PARAMETRO
                                 WHERE EMPRESA = :Empresa
                                   AND REVENDA = :Revenda";
            // Reads two S/N switches for this company and dealer: blocking per customer, and
            // whether open contacts at the company's other dealers also count.
            var bloqueioUsuariosInseridos = DbContext.Obter<ConsultaClientesFaaAuxiliarModel>(sql, new { model.Empresa, model.Revenda });

            if (bloqueioUsuariosInseridos != null)
            {
                if (bloqueioUsuariosInseridos.BloqueioContatoPorCliente.Equals("S"))
                {
                    // Finds an open vehicle contact for the customer: situation not F, origin V,
                    // not post-sale. GER_USUARIO is joined on the original seller, so Usuario and
                    // NomeUsuario describe that seller rather than the forwarded one.
                    sql = @"SELECT CC.EMPRESA Empresa,
                                        CC.REVENDA Revenda,
                                        CC.CONTATO Contato,
                                        USU.NOME NomeUsuario,
                                        USU.USUARIO Usuario,
                                        CLI.NOME NomeCliente,
                                        CC.USUARIO_ENCAMINHADO_ORIGINAL UsuarioEncaminhadoOriginal,
                                        CC.USUARIO_ENCAMINHADO UsuarioEncaminhado
                                   FROM CAC_CONTATO CC, GER_USUARIO USU, FAT_CLIENTE CLI
                                  WHERE CC.USUARIO_ENCAMINHADO_ORIGINAL = USU.USUARIO
                                    AND CC.CLIENTE = CLI.CLIENTE
                                    AND CC.SITUACAO <> 'F'
                                    AND CC.CLIENTE = :ClienteSelecionadoCodigo
                                    AND CC.ORIGEM = 'V'
                                    AND COALESCE(CC.POSVENDA, 'N') = 'N'
                                    AND CC.EMPRESA = :Empresa ";

                    // Unless cross-dealer search is set to S, only contacts of the current dealer
                    // block a new one.
                    if (!bloqueioUsuariosInseridos.PesqContatoOutrasRev.Equals("S"))
                        sql += " AND CC.REVENDA = :Revenda";

                    var usuariosInseridos = DbContext.Obter<CdsModel>(sql, new { model.ClienteSelecionadoCodigo, model.Empresa, model.Revenda });
                    // A missing row becomes an empty model, so the Empresa test below treats it as
                    // no open contact.
                    if (usuariosInseridos == null)
                        usuariosInseridos = new CdsModel();

                    // An Empresa of null or zero means no blocking contact was found, so
                    // permission is granted without asking anything.
                    if (usuariosInseridos.Empresa == null || usuariosInseridos.Empresa <= 0)
                    {
                        permissao = true;
                    }
                    else
                    {
                        if (usuariosInseridos.UsuarioEncaminhadoOriginal != usuariosInseridos.UsuarioEncaminhado)
                        {
                            // Name of the forwarded seller, shown in the message instead of the
                            // original seller's name.
                            sql = @"SELECT USU.NOME
                                           FROM GER_USUARIO USU
                                          WHERE USU.USUARIO = :UsuarioEncaminhado";
                            var nomeUsuarioEncaminhado = DbContext.ExecuteScalar<string>(sql, new { usuariosInseridos.UsuarioEncaminhado });
                            mensagem = MontaMensagemClienteComContatoVeiculo(nomeUsuarioEncaminhado);
                            usarOutroVendedor = true;
                        }
                        else
                        {
                            mensagem = MontaMensagemClienteComContatoVeiculo(usuariosInseridos.NomeUsuario);
                        }

                        // The logged-in user owns the open contact. One OK dialog is shown until
                        // ConfirmacaoClientePossuiContatoEmAndamento carries an answer, after
                        // which the method goes on to the function-permission check.
                        if (model.UsuarioAplicacao == usuariosInseridos.Usuario)
                        {
                            if (String.IsNullOrEmpty(model.Perguntas.ConfirmacaoClientePossuiContatoEmAndamento))
                            {
                                BeltaroDialogConfirmationModel modeloDeDialogo = ConfiguracoesComunsDeDialogo.DialogoOk(mensagem);
                                throw new BeltaroException("Operação necessita de confirmação", modeloDeDialogo);
                            }
                        }
                        else
                        {
                            // Any other user is asked whether to notify the seller, and the
                            // question repeats until NotificarVendedor is filled.
                            mensagem = mensagem + "\r\n\r\nDeseja notificar o vendedor?";
                            if (String.IsNullOrEmpty(model.Perguntas.NotificarVendedor))
                            {
                                BeltaroDialogConfirmationModel modeloDeDialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao(mensagem);
                                throw new BeltaroException("Operação necessita de confirmação", modeloDeDialogo);
                            }
                            else if (model.Perguntas.NotificarVendedor.Equals("S"))
                            {
                                // Internal mail text naming the customer and the open contact
                                // number. It goes to the forwarded seller when one exists,
                                // otherwise to the original seller.
                                mensagem = "O cliente " + usuariosInseridos.NomeCliente + " está na loja e deseja continuar o atendimento " + usuariosInseridos.Contato + ".";

                                if (usarOutroVendedor)
                                {
                                    GerMensagemCorreioInterno.GravaMensagem(model.UsuarioAplicacao, usuariosInseridos.UsuarioEncaminhado, "CLIENTE NA LOJA", mensagem);
                                }
                                else
                                {
                                    GerMensagemCorreioInterno.GravaMensagem(model.UsuarioAplicacao, usuariosInseridos.Usuario, "CLIENTE NA LOJA", mensagem);
                                }

                                // This path always ends by throwing after the message is stored,
                                // so choosing notification never yields a true or false result.
                                BeltaroDialogConfirmationModel modeloDeDialogo = ConfiguracoesComunsDeDialogo.DialogoOk("Notificação enviada com sucesso.");
                                throw new BeltaroException("Operação necessita de confirmação", modeloDeDialogo);
                            }
                            else if (String.IsNullOrEmpty(model.Perguntas.RetornoCliente))
                            {
                                // Asked only when notification was declined. A non-empty
                                // RetornoCliente other than S skips the return record and goes
                                // straight to the permission check.
                                BeltaroDialogConfirmationModel modeloDeDialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao("O registro é de um retorno de cliente?");
                                throw new BeltaroException("Operação necessita de confirmação", modeloDeDialogo);
                            }
                            else if (model.Perguntas.RetornoCliente.Equals("S"))
                            {
                                if (usarOutroVendedor)
                                {
                                    // The statement text numbers the new row as the highest ID
                                    // plus one (41 when the table tops out at 40, 1 when it is
                                    // empty) and embeds the timestamp as a literal formatted for
                                    // the current database type. This variant records the
                                    // forwarded seller.
                                    sql = @"INSERT INTO CAC_CONTATO_RETORNO
                                                              (ID, EMPRESA, REVENDA, CONTATO, USUARIO_REGISTRO, USUARIO_ENCAMINHADO, DTA_REGISTRO)
                                                       SELECT COALESCE(MAX(ID), 0) + 1,
                                                              :Empresa,
                                                              :Revenda,
                                                              :Contato,
                                                              :usuarioAplicacao,
                                                              :UsuarioEncaminhado,
                                                              " + CNPUtils.DataHoraPSql(dataAtual, tipoBanco) + @"
                                                         FROM CAC_CONTATO_RETORNO ";

                                }
                                else
                                {
                                    // Same statement text, but it records the original seller as
                                    // the one the return is directed to.
                                    sql = @"INSERT INTO CAC_CONTATO_RETORNO
                                                              (ID, EMPRESA, REVENDA, CONTATO, USUARIO_REGISTRO, USUARIO_ENCAMINHADO, DTA_REGISTRO)
                                                       SELECT COALESCE(MAX(ID), 0) + 1,
                                                              :Empresa,
                                                              :Revenda,
                                                              :Contato,
                                                              :usuarioAplicacao,
                                                              :UsuarioEncaminhadoOriginal,
                                                              " + CNPUtils.DataHoraPSql(dataAtual, tipoBanco) + @"
                                                         FROM CAC_CONTATO_RETORNO ";
                                }
                            }
                        }
                        // Wherever an open contact exists and no dialog was thrown, the final
                        // answer comes from the user's right to function 579.
                        permissao = funcoesGerais.PermissaoFuncao(model.UsuarioAplicacao, 579, null);
                    }
                }
                else
                {
                    // Blocking per customer is switched off, so any user may open a contact,
                    // subject only to the integration checks below.
                    permissao = true;
                }
            }

            if (permissao)
            {
                // Extra data checks run only for brand code "NISS" dealers that have
                // UTILIZA_DRABETIX_DI above zero.
                GerRevendaModulo revendaModulo = new GerRevendaModulo(model.Empresa, model.Revenda);

                bool testeNiss = false;

                // Comparison with the brand code is exact and case-sensitive.
                if (revendaModulo.Marca.Equals("NISS"))
                {
                    // A null or non-positive UTILIZA_DRABETIX_DI leaves the extra checks off.
                    var niss = DbContext.ExecuteScalar<int?>(@"SELECT UTILIZA_DRABETIX_DI FROM NIS_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new { model.Empresa, model.Revenda });
                    if (niss != null && niss > 0)
                    {
                        testeNiss = true;
                    }
                }

                if (testeNiss)
                {
                    string mensagemDI = "";

                    // The cast target type name differs by database, so the CPF number can come
                    // back as text in the same column as the CNPJ.
                    string escopoSql = tipoBanco.Equals(BancoDeDados.ORACLE.ToString()) ? "VARCHAR2" : "VARCHAR";

                    // The CASE picks CPF for F and CNPJ for J. For any other FISJUR it takes the
                    // first of the two that exists, giving one document column whatever the person
                    // type.
                    sql = @$"SELECT FC.TELEFONE Telefone, 
	                                     FC.CELULAR Celular, 
	                                     FC.E_MAIL_CASA EmailCasa, 
	                                     FC.E_MAIL_TRABALHO EmailTrabalho,
                                         FC.FISJUR FJ,
	                                     CASE 
		                                     WHEN FC.FISJUR = 'F' THEN CAST(PF.CPF AS {escopoSql}(14))
			                                 WHEN FC.FISJUR = 'J' THEN PJ.CGC ELSE COALESCE(CAST(PF.CPF AS {escopoSql}(14)), PJ.CGC)
			                                 END AS CPFCNPJ
                                     FROM FAT_CLIENTE FC
                                LEFT JOIN FAT_PESSOA_FISICA PF ON (FC.CLIENTE = PF.CLIENTE)
                                LEFT JOIN FAT_PESSOA_JURIDICA PJ ON (FC.CLIENTE = PJ.CLIENTE)
                                     WHERE FC.CLIENTE = :ClienteSelecionadoCodigo";

                    var dados = DbContext.Obter<DadosCliente>(sql, new { model.ClienteSelecionadoCodigo });

                    if (dados.Telefone != null)
                    {

                        // Numbers are checked by the digit count of their numeric value: 987654321
                        // has nine digits and passes, while 11987654321 has eleven and is flagged.
                        if (dados.Telefone.Value.ToString().Length > 9)
                        {
                            mensagemDI = mensagemDI + "Número de Telefone excedeu o limite de caracteres(Permitido 9 caracteres),";
                        }
                    }

                    if (dados.Celular != null)
                    {
                        if (dados.Celular.Value.ToString().Length > 9)
                        {
                            mensagemDI = mensagemDI + "Número de Celular excedeu o limite de caracteres(Permitido 9 caracteres),";
                        }
                    }

                    // Blank e-mails are skipped, and only filled ones must pass EmailValido.
                    if (!String.IsNullOrEmpty(dados.EmailCasa))
                    {
                        bool ok = EmailValido(dados.EmailCasa);
                        if (!ok)
                        {
                            mensagemDI = mensagemDI + "E-mail de Casa em Formato Inválido,";
                        }
                    }

                    if (!String.IsNullOrEmpty(dados.EmailTrabalho))
                    {
                        bool ok = EmailValido(dados.EmailTrabalho);
                        if (!ok)
                        {
                            mensagemDI = mensagemDI + "E-mail do Trabalho em Formato Inválido,";
                        }
                    }

                    if (!String.IsNullOrEmpty(dados.CPFCNPJ))
                    {
                        // Any value other than J is validated as a CPF.
                        if (dados.FJ.Equals("J"))
                        {
                            //Valida CGC
                            if (!CNPUtils.CGCValido(dados.CPFCNPJ))
                            {
                                mensagemDI = mensagemDI + "CNPJ informado não é válido.";
                            }
                        }
                        else
                        {
                            //Valida CPF
                            if (!CNPUtils.CPFValido(dados.CPFCNPJ))
                            {
                                mensagemDI = mensagemDI + "CPF informado não é válido.";
                            }
                        }
                    }

                    // All problems are collected before this single exception. The phone and
                    // e-mail parts end with commas, and the joined text goes through
                    // CNPUtils.FiltroVirgula before display.
                    if (!String.IsNullOrEmpty(mensagemDI))
                    {
                        throw new BeltaroException(@$"Atenção\r\n
                                                   Essa empresa utiliza o Processo DrabeTix Dealer Integration.\r\n
                                                   Conferir os campos abaixo:\r\n
                                                   " + CNPUtils.FiltroVirgula(mensagemDI));
                    }
                }

                // Reaching this line means permission was granted and any Drabetix checks passed.
                return true;
            }

            // Reached when the parameter row is missing or the function-permission check fails.
            return false;
        }

        /// <summary>
        /// Creates a vehicle sales contact for clienteSelecionado inside one transaction, then
        /// stamps optional flags on it and links it to the seller's store-flow record. The seller's
        /// department, contact type and subtype come from FAT_VENDEDOR and VEI_PARAMETRO for
        /// usuarioAplicacao; if that user has no department as a seller, nothing is written. Any
        /// failure after the transaction starts rolls everything back and is rethrown as a
        /// BeltaroException carrying the original message.
        /// </summary>
        public void IncluirNovoContato(int usuarioAplicacao, int clienteSelecionado, CacContatoFAAModel model)
        {
            #region Obter Parametros para Gravacao do Novo Contato
            // Origin V, the same origin PodeIncluirNovoContato looks for when searching open
            // vehicle contacts.
            string tipo = "V";
            string ATPS;
            // AtivoPassivo 0 marks an active contact (A). Any other value, negatives included,
            // gives P.
            if (model.AtivoPassivo == 0)
            {
                ATPS = "A";
            }
            else
            {
                ATPS = "P";
            }

            // VEI_PARAMETRO is left-joined, so a seller at a dealer without vehicle parameters
            // still gets a department, with type and subtype empty.
            string comando = @"SELECT FV.DEPARTAMENTO DepartamentoUsuario,
	                                   VP.TIPO_CONTATO TipoContato,
	                                   VP.SUB_TIPO_CONTATO SubtipoContato
                                  FROM FAT_VENDEDOR FV 
                             LEFT JOIN VEI_PARAMETRO VP ON (VP.EMPRESA = FV.EMPRESA AND VP.REVENDA = FV.REVENDA)
                                 WHERE FV.EMPRESA = :Empresa
                                   AND FV.REVENDA = :Revenda
                                   AND FV.USUARIO = :usuarioAplicacao";

            var dbResult = DbContext.Obter<ConsultaClientesFaaAuxiliarModel>(comando, new { model.Empresa, model.Revenda, usuarioAplicacao });

            // A zero or negative department means the user is not set up as a seller at this
            // dealer. The check runs before the transaction, so nothing needs undoing.
            if (dbResult.DepartamentoUsuario <= 0)
            {
                throw new BeltaroException("Vendedor não associado ao usuário ativo na revenda selecionada!\r\nPara incluir novos contatos, o usuário deve estar cadastrado como vendecdor.");
            }
            #endregion

            // Every write below passes this transaction, so the contact and the seller update
            // commit or roll back together.
            DbTransaction transaction = DbContext.BeginTrasaction();
            try
            {
                //POPULA CONTATO
                string ATIVO = null;
                // The long result is used as the CONTATO key in the updates that follow. The
                // literal arguments are the same on every call.
                long contato = new CacContatoModulo(DbContext).NovoContato(
                               "A",
                               model.Descricao,
                               ATPS,
                               tipo,
                               dbResult.DepartamentoUsuario,
                               dbResult.TipoContato,
                               dbResult.SubtipoContato,
                               usuarioAplicacao,
                               model.Usuario,
                               clienteSelecionado,
                               model.FormaContato,
                               model.OrigemTrafego,
                               model.Empresa,
                               model.Revenda,
                               -1L,
                               null,
                               "",
                               "",
                               -1,
                               -1,
                               false,
                               false,
                               ATIVO,
                               null,
                               transaction);


                // Written only when true. Otherwise the column keeps whatever NovoContato stored.
                if (model.ClienteIndicouVendedor)
                {
                    comando = @"UPDATE CAC_CONTATO 
                                    SET CLIENTE_INDICOU_VENDEDOR = 'S' 
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND CONTATO = :contato";

                    DbContext.Execute(comando, new { model.Empresa, model.Revenda, contato }, transaction);
                }

                // Traffic type and subtype are written only when positive, so zero means not
                // informed.
                if (model.TipoTrafego > 0)
                {
                    comando = @"UPDATE CAC_CONTATO
                                    SET TIPO_TRAFEGO = :TipoTrafego
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND CONTATO = :contato";

                    DbContext.Execute(comando, new { model.TipoTrafego, model.Empresa, model.Revenda, contato }, transaction);
                }

                if (model.SubTipoTrafego > 0)
                {
                    comando = @"UPDATE CAC_CONTATO
                                    SET SUBTIPO_TRAFEGO = :SubTipoTrafego
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND CONTATO = :contato";

                    DbContext.Execute(comando, new { model.SubTipoTrafego, model.Empresa, model.Revenda, contato }, transaction);
                }

                //FIM DO POPULA CONTATO

                //ATUALIZAR FATVENDEDOR
                comando = @"UPDATE FAT_VENDEDOR
                                SET DTA_LIBERACAO = NULL,
                                    CONTATO_FLUXO_LOJA = :contato
                              WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND USUARIO = :Usuario";
                // Clears DTA_LIBERACAO and points CONTATO_FLUXO_LOJA at the new contact on the row
                // for model.Usuario, which may differ from the usuarioAplicacao used for the
                // lookup above.
                DbContext.Execute(comando, new { contato, model.Empresa, model.Revenda, model.Usuario }, transaction);

                // The commit goes through DbContext rather than the transaction object. All writes
                // made with the transaction become visible together.
                DbContext.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Any failure, including one raised inside NovoContato, undoes all writes. Only
                // ex.Message is kept in the new exception.
                DbContext.RollbackTransaction();
                throw new BeltaroException("Ocorreu um erro ao tentar incluir o novo contato. " + ex.Message);
            }
        }

        public bool EmailValido(string email)
        {
            EmailAddressAttribute attribute = new EmailAddressAttribute();

            return attribute.IsValid(email);
        }

        /// <summary>
        /// Warning text for a customer with an open vehicle contact. For a name X it gives the
        /// sentence, a line break and "com o vendedor &lt;X&gt;.", and PodeIncluirNovoContato
        /// appends the notify question for other users.
        /// </summary>
        public string MontaMensagemClienteComContatoVeiculo(string nomeUsuario)
        {
            var direcionado = "\r\ncom o vendedor <" + nomeUsuario + ">.";
            return "Este cliente já possui contato de veículos em andamento" + direcionado;
        }

        #region "Popular componentes da tela"
        /// <summary>
        /// The SelRegistro helpers copy the screen request into the option model each lookup
        /// expects and return its selection list. The bool and number arguments are the same on
        /// every call.
        /// </summary>
        public SelRegistro SelRegistroFormaContato(SelRegistroEmpModel request)
        {
            CacFormaContatoModulo cacFormaContatoModulo = new()
            {
                Selecionados = request.Selecionados,
                Empresa = request.Empresa
            };

            // The static helper receives the configured instance as its argument.
            return CacFormaContatoModulo.SelRegistroFormaContato(cacFormaContatoModulo, false);
        }

        public SelRegistro SelRegistroOrigemTrafego(SelRegistroEmpModel request)
        {
            SelRegistroOrigemTrafegoRequest selRegistroOrigemTrafegoRequest = new()
            {
                Selecionados = request.Selecionados,
                Empresa = request.Empresa
            };

            // Static lookup; only Selecionados and Empresa are carried over.
            return CacOrigemTrafegoModulo.SelRegistroOrigemTrafego(selRegistroOrigemTrafegoRequest, false);
        }

        public SelRegistro SelRegistroMarca(SelRegistroBaseModel request)
        {
            GerMarcaModulo selRegistroGerMarcaModulo = new()
            {
                Selecionados = request.Selecionados
            };

            // Instance method that also receives its own instance as the parameter model.
            return selRegistroGerMarcaModulo.SelRegistroMarca(selRegistroGerMarcaModulo, false);
        }

        public SelRegistro SelRegistroFamilia(SelRegistroMarcaModel request)
        {
            VeiFamiliaModulo VeiFamiliaModulo = new();

            // Marca restricts the families returned to the chosen brand within the company.
            var parametros = new SelRegistroFamiliaMarcaModel
            {
                Empresa = request.Empresa,
                Selecionados = request.Selecionados,
                Marca = request.Marca
            };

            return VeiFamiliaModulo.SelRegistroFamiliaGrupo(parametros);
        }

        public SelRegistro SelRegistroPacote(SelRegistroModeloModel request)
        {
            VeiPacoteModulo VeiPacoteModulo = new();

            // Packages depend on the model, so Modelo goes in the parameter model while the
            // selection is passed as a separate argument.
            var parametros = new VeiRequestOpcionais
            {
                Empresa = request.Empresa,
                Modelo = request.Modelo
            };

            return VeiPacoteModulo.SelecionarVeiPacotes(parametros, request.Selecionados, false);
        }

        public SelRegistro SelRegistroCor(SelRegistroEmpModel request)
        {
            VeiCorModulo VeiCorModulo = new();

            VeiCorModulo.Empresa = request.Empresa;
            VeiCorModulo.Selecionados = request.Selecionados;
            // Settings are placed on the module instance, which is then passed to its own method.
            return VeiCorModulo.SelRegistroVeiCor(VeiCorModulo, true, false);
        }

        public SelRegistro SelRegistroCombustivel(SelRegistroBaseModel request)
        {
            VeiCombustivelModulo VeiCombustivelModulo = new();

            VeiCombustivelModulo.Selecionados = request.Selecionados;
            return VeiCombustivelModulo.SelRegistroVeiCombustivel(VeiCombustivelModulo, 1, false);
        }

        public SelRegistro SelRegistroDepartamento(SelRegistroEmpRevModel request)
        {
            GerDepartamentoModuloSelRegistro parametros = new GerDepartamentoModuloSelRegistro();
            parametros.Selecionados = request.Selecionados;
            parametros.Empresa = request.Empresa;
            parametros.Revenda = request.Revenda;

            return GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(parametros, 1);
        }

        public SelRegistro SelRegistroFormaPagamento(SelRegistroBaseModel request)
        {

            RequestSelRegistroModel parametros = new RequestSelRegistroModel();
            parametros.Selecionados = request.Selecionados;
            // FORPAG names the internal table list to read, and MultiplaEscolha false allows a
            // single choice only.
            parametros.Identificador = "FORPAG";
            parametros.MultiplaEscolha = false;

            return RenTabelaInternaModulo.SelRegistro(parametros);
        }

        public SelRegistro SelRegistroSeguimento(SelRegistroBaseModel request)
        {
            // Only the selected keys are passed; this lookup takes no company filter.
            return new OfiSeguimentoModulo().SelRegistroSeguimento(request.Selecionados);
        }

        public SelRegistro SelRegistroSituacao(SelRegistroEmpModel request)
        {
            VeiSituacaoModulo VeiSituacaoModulo = new();

            // Company and selection only; the dealer is not passed.
            SelRegistroVeiSituacaoRequest parametros = new SelRegistroVeiSituacaoRequest();
            parametros.Selecionados = request.Selecionados;
            parametros.Empresa = request.Empresa;

            return VeiSituacaoModulo.SelRegistroSituacao(parametros, false, 1);
        }

        /// <summary>
        /// Fixed code-to-label list for vehicle use. A new dictionary is built on every call, so a
        /// caller changing it affects no one else.
        /// </summary>
        public Dictionary<string, string> Utilizacao()
        {
            Dictionary<string, string> martelo = new Dictionary<string, string>();
            martelo.Add("L", "Lazer");
            martelo.Add("T", "Trabalho");
            martelo.Add("V", "Viagens");
            martelo.Add("U", "Uso esporádico");
            martelo.Add("O", "Outro");
            return martelo;
        }

        /// <summary>
        /// Fixed code-to-label list for who mainly uses the vehicle. Like Utilizacao, it returns a
        /// fresh dictionary each call.
        /// </summary>
        public Dictionary<string, string> PrincUsuario()
        {
            Dictionary<string, string> mart = new Dictionary<string, string>();

            mart.Add("P", "Próprio comprador");
            mart.Add("M", "Marido");
            mart.Add("E", "Esposa");
            mart.Add("F", "Filho");
            mart.Add("U", "Funcionário");
            mart.Add("O", "Outros");
            return mart;
        }

        #endregion

        #region "Metodos Inicio Frm"

        /// <summary>
        /// Controla os campos de acordo com o Usuário
        /// </summary>
        private void ControleCamposUsuario(InicializaFaaRequestModel request, InicializaFaaModel inicializaFaa)
        {
            GerUsuarioModulo GerUsuarioModulo = new GerUsuarioModulo();

            FuncoesGerais funcoesGerais = new FuncoesGerais();

            // A missing user becomes an empty model, so every flag below reads as N and the
            // related panels stay hidden.
            GerUsuarioBcoDadosModel usuario = GerUsuarioModulo.ObterRegistroGerUsuario(request.Usuario) ?? new GerUsuarioBcoDadosModel { };

            // Menu 70430 decides whether the record button is enabled, and function 279 decides
            // whether the test-drive scheduling button shows.
            inicializaFaa.BtnFichaHabilitado = funcoesGerais.PermissaoMenu(70430, request.Empresa, request.Revenda, request.Usuario);

            inicializaFaa.BtnAgendaTestDriveVisivel = funcoesGerais.PermissaoFuncao(request.Usuario, 279, null);

            //Form de Interesse
            inicializaFaa.PnlFormaContatoVisivel = (usuario.HabilitarInfoInteresse.GetValueOrDefault('N') == 'S');
            // The financing and extra-information tabs follow this same user flag.
            inicializaFaa.TabInformacoesAdicionaisVisivel = (usuario.HabilitarInfoAdicional.GetValueOrDefault('N') == 'S');

            inicializaFaa.TabFinanciamentoVisivel = inicializaFaa.TabInformacoesAdicionaisVisivel;
            inicializaFaa.TabInfAdicionalVisivel = inicializaFaa.TabInformacoesAdicionaisVisivel;

            inicializaFaa.GbxDepartamentoVisivel = (usuario.HabilitarDepartamento.GetValueOrDefault('N') == 'S');

            inicializaFaa.GbxVeiculoInteresseVisivel = (usuario.HabilitarVeiInteresse.GetValueOrDefault('N') == 'S');

            // The vehicle-of-interest panel shows if either the department box or the interest box
            // is enabled.
            inicializaFaa.PnlVeiculoInteresseVisivel = inicializaFaa.GbxDepartamentoVisivel || inicializaFaa.GbxVeiculoInteresseVisivel;

            inicializaFaa.PnlVeiculoApresentadoVisivel = (usuario.HabilitarVeiApresentado.GetValueOrDefault('N') == 'S');

            // The test-drive tab is tied to the presented-vehicle flag.
            inicializaFaa.TabTestDriveVisivel = inicializaFaa.PnlVeiculoApresentadoVisivel;

            inicializaFaa.PnlInformacoesVeiculoInteresseVisivel = (usuario.HabilitarInfoVeiculo.GetValueOrDefault('N') == 'S');

            inicializaFaa.TabSistematicaVisivel = (usuario.HabilitarAgendaTipoFrota.GetValueOrDefault('N') == 'S');
        }

        /// <summary>
        /// Controle Busca dados na Marca Inicial
        /// </summary>
        private void BuscaDadosMarcaInicial(InicializaFaaRequestModel request, InicializaFaaModel inicializaFaa, GerRevendaModulo gerRevenda)
        {
            // The dealer's brand is the default. It is overwritten only when a model code is given
            // and found.
            inicializaFaa.Marca = gerRevenda.Marca;

            if (!string.IsNullOrWhiteSpace(request.Modelo))
            {
                // Resolves the model's family and brand for this company. Inner joins mean a model
                // lacking family or brand yields no row, and the defaults stay.
                var sql = @"SELECT  VF.MARCA Marca,
                                                                            GM.NOME_MARCA NomeMarca,
                                                                            VF.FAMILIA Familia,
                                                                            VF.DES_FAMILIA DesFamilia,
                                                                            VM.MODELO Modelo,
                                                                            VM.DES_MODELO DesModelo
                                                                    FROM    VEI_MODELO VM
                                                                    INNER   JOIN VEI_FAMILIA VF
                                                                    ON      VM.EMPRESA = VF.EMPRESA
                                                                    AND     VM.FAMILIA = VF.FAMILIA
                                                                    INNER   JOIN GER_MARCA GM
                                                                    ON      GM.MARCA = VF.MARCA
                                                                    WHERE   VM.EMPRESA = :Empresa
                                                                    AND     VM.MODELO = :Modelo";
                var modelo = DbContext.Obter<DadosModeloIniModel>(sql, new { request.Empresa, request.Modelo });
                // With no row only Marca has been set, so the other model fields keep their
                // earlier values.
                if (modelo != null)
                {
                    inicializaFaa.Marca = modelo.Marca;
                    inicializaFaa.NomeMarca = modelo.NomeMarca;
                    inicializaFaa.Familia = modelo.Familia;
                    inicializaFaa.DesFamilia = modelo.DesFamilia;
                    inicializaFaa.Modelo = modelo.Modelo;
                    inicializaFaa.DesModelo = modelo.DesModelo;
                }
            }
        }

        /// <summary>
        /// Controle Campos de Veículos
        /// </summary>
        private void CarregaDadosVeiculo(InicializaFaaRequestModel request, InicializaFaaModel inicializaFaa, GerRevendaModulo gerRevenda)
        {
            // Vehicle details for request.Veiculo. The inner joins require a record sheet, model,
            // family and brand; if any is missing there is no row and the model-based defaults
            // apply instead.
            var sql = @" SELECT  F.PLACA Placa,
                                                                                    F.CHASSI Chassi,
                                                                                    M.MODELO Modelo,
                                                                                    M.DES_MODELO DesModelo,
                                                                                    A.FAMILIA Familia,
                                                                                    A.DES_FAMILIA DesFamilia,
                                                                                    A.MARCA Marca,
                                                                                    GM.NOME_MARCA NomeMarca,
                                                                                    F.PACOTE Pacote,
                                                                                    V.COR Cor,
                                                                                    F.ANO_MODELO AnoModelo,
                                                                                    F.COMBUSTIVEL Combustivel,
                                                                                    V.NOVO_USADO NovoUsado
                                                                            FROM    VEI_VEICULO V
                                                                            INNER   JOIN OFI_FICHA_SEGUIMENTO F
                                                                            ON      V.CHASSI  = F.CHASSI
                                                                            INNER   JOIN VEI_MODELO M
                                                                            ON      F.EMPRESA = M.EMPRESA
                                                                            AND     F.MODELO  = M.MODELO
                                                                            INNER   JOIN VEI_FAMILIA A
                                                                            ON      M.EMPRESA = A.EMPRESA
                                                                            AND     M.FAMILIA = A.FAMILIA
                                                                            INNER   JOIN GER_MARCA GM
                                                                            ON      GM.MARCA = A.MARCA
                                                                            WHERE   V.EMPRESA = :Empresa
                                                                            AND     V.VEICULO = :Veiculo";

            var veiculo = DbContext.Obter<DadosVeiculoFaaModel>(sql, new { request.Empresa, request.Veiculo });

            if (veiculo != null)
            {
                inicializaFaa.Placa = veiculo.Placa;
                inicializaFaa.Chassi = veiculo.Chassi;
                inicializaFaa.Modelo = veiculo.Modelo;
                inicializaFaa.DesModelo = veiculo.DesModelo;
                inicializaFaa.Familia = veiculo.Familia;
                inicializaFaa.DesFamilia = veiculo.DesFamilia;
                inicializaFaa.Marca = veiculo.Marca;
                inicializaFaa.NomeMarca = veiculo.NomeMarca;
                inicializaFaa.Pacote = veiculo.Pacote;
                inicializaFaa.Cor = veiculo.Cor;
                inicializaFaa.Ano = veiculo.AnoModelo;
                // A blank fuel code is sent as null, so the screen treats it as not informed.
                inicializaFaa.Combustivel = veiculo.Combustivel != ' ' ? veiculo.Combustivel : null;
                inicializaFaa.InteresseEm = veiculo.NovoUsado;
            }
            else
            {
                // Without a vehicle, the brand and model fields come from request.Modelo, or from
                // the dealer when no model is known.
                BuscaDadosMarcaInicial(request, inicializaFaa, gerRevenda);
            }

            // Enables vehicle selection when the customer has at least one vehicle as current
            // owner on a record sheet, in the exchange list or in an appraisal. The query yields S
            // or no row, and no row becomes N.
            inicializaFaa.BtnSelVeiculoHabilitado = (DbContext.ObterScalar<string>(@"  SELECT  DISTINCT 'S' EXISTE
                                                                                        FROM    VEI_COR C
                                                                                        WHERE   EXISTS( SELECT  1
                                                                                                        FROM    OFI_FICHA_SEGUIMENTO F
                                                                                                        INNER   JOIN OFI_FICHA_PROPRIETARIO P
                                                                                                        ON      F.CHASSI = P.CHASSI
                                                                                                        WHERE   F.EMPRESA = C.EMPRESA
                                                                                                        AND     F.COR = C.COR 
                                                                                                        AND     P.CLIENTE = :Cliente
                                                                                                        AND     P.PROPRIETARIO_ATUAL = 'S'
                                                                                                        UNION
                                                                                                        SELECT  1
                                                                                                        FROM    VEI_BOLSA_VEICULO B
                                                                                                        WHERE   B.EMPRESA = C.EMPRESA
                                                                                                        AND     B.COR = C.COR
                                                                                                        AND     B.PROPRIETARIO = :Cliente
                                                                                                        UNION
                                                                                                        SELECT  1
                                                                                                        FROM    VEI_AVALIACAO A
                                                                                                        WHERE   A.EMPRESA = C.EMPRESA
                                                                                                        AND     A.COR = C.COR
                                                                                                        AND     A.CLIENTE = :Cliente)", new { request.Empresa, request.Cliente }) ?? "N").Equals("S");
        }


        /// <summary>
        /// Controla os Campos do TestDrive
        /// </summary>
        private void ControleCamposTestDrive(InicializaFaaRequestModel request, InicializaFaaModel inicializaFaa)
        {
            // Checked only when both a test-drive date and a model are given. Otherwise the four
            // fields keep their default state.
            if (request.DtaTesteDrive > DateTime.MinValue && !string.IsNullOrWhiteSpace(request.ModeloTesteDrive))
            {
                // Looks for a booking at that exact date for the customer, using a vehicle marked
                // for test drives of that model. The whole request object supplies the parameters
                // by name.
                var chassi = DbContext.ObterScalar<string>(@"  SELECT  VTD.CHASSI
                                                                FROM    VEI_AGENDA_TESTDRIVE VTD
                                                                WHERE   VTD.EMPRESA = :Empresa
                                                                AND     VTD.REVENDA = :Revenda
                                                                AND     VTD.DTA_AGENDAMENTO = :DtaTesteDrive
                                                                AND     VTD.CLIENTE = :Cliente
                                                                AND     EXISTS( SELECT  CHASSI
                                                                                FROM    OFI_FICHA_SEGUIMENTO OFS
                                                                                WHERE   VTD.CHASSI = OFS.CHASSI
                                                                                AND     OFS.VEICULO_TEST_DRIVE = 'S'
                                                                                AND     OFS.MODELO = :ModeloTesteDrive)", request);
                // An existing booking disables the model, combo, button and date fields so it
                // cannot be changed; with no booking they stay enabled.
                inicializaFaa.EdtModeloTesteDriveHabilitado = string.IsNullOrWhiteSpace(chassi);
                inicializaFaa.CbxModeloTesteDriveHabilitado = inicializaFaa.EdtModeloTesteDriveHabilitado;
                inicializaFaa.BtnModeloTesteDriveHabilitado = inicializaFaa.EdtModeloTesteDriveHabilitado;
                inicializaFaa.EdtDataTestDriveHabilitado = inicializaFaa.EdtModeloTesteDriveHabilitado;
            }
        }

        private void ControleCamposVw(InicializaFaaModel inicializaFaa, GerRevendaModulo gerRevenda)
        {
            // For VW or VALVIVIA dealers, price and interest-type fields are hidden and the tab is
            // relabelled for appraised vehicles of other customers.
            if (CNPMarcas.VerificaMarca(gerRevenda.Marca, "VW|VALVIVIA"))
            {
                inicializaFaa.RgpInteresseEmVisivel = false;
                inicializaFaa.RgpTipoMoedaVisivel = false;
                inicializaFaa.LblPrecoVisivel = false;
                inicializaFaa.DbPrecoVisivel = false;
                // This runs after the machine labels set in InicializaFaa, so this text wins for
                // dealers that match both.
                inicializaFaa.TabVeiculoClienteTexto = "Veículos Avaliados de Outros Clientes";
                inicializaFaa.BtnProcuraVeiculoTexto = "Procurar Semi Novo";
            }
        }

        /// <summary>
        /// Builds the start-up state of the contact screen for one contact. It loads company
        /// parameters, the contact, vehicle parameters and the dealer, falling back to empty models
        /// when a record is missing. Simple flags and defaults are set first; then helpers adjust
        /// visibility, vehicle data, test-drive fields and brand-specific labels. Helper order
        /// matters because later steps overwrite labels and values set earlier.
        /// </summary>
        public InicializaFaaModel InicializaFaa(InicializaFaaRequestModel request)
        {
            #region "Variáveis"
            // Dealer data drives the brand-dependent labels and is passed to the helpers that read
            // Marca.
            GerRevendaModulo gerRevenda = new GerRevendaModulo(request.Empresa, request.Revenda);

            CacParametroModulo CacParametroModulo = new CacParametroModulo();
            CacParametroCompletoModel parametrosGerais = CacParametroModulo.ObterRegistroCacParametro(request.Empresa, request.Revenda) ?? new CacParametroCompletoModel { };

            CacContatoModulo cacContatoModulo = new CacContatoModulo();
            CacContatoModel contato = cacContatoModulo.ObterDetalheCacContato(request.Empresa, request.Revenda, request.Contato) ?? new CacContatoModel { };

            VeiParametroModulo veiParametroModulo = new VeiParametroModulo();
            VeiParametroGeralModel parametrosGeraisVeiculos = veiParametroModulo.ObterVeiParametro(request.Empresa, request.Revenda) ?? new VeiParametroGeralModel { };
            #endregion

            InicializaFaaModel registroCompleto = new InicializaFaaModel();
            {
                // Locked only when the company blocks closed contacts and the contact's situation,
                // as text, is exactly S or F. The one-second timeout bounds the regex match.
                registroCompleto.BloquearContatoEncerrado = ((parametrosGerais.BloquearContatoEncerrado.GetValueOrDefault('N') == 'S') && (System.Text.RegularExpressions.Regex.IsMatch(contato.Situacao.ToString(), "^[SF]$", System.Text.RegularExpressions.RegexOptions.None, TimeSpan.FromSeconds(1))));

                // Brand type Q shows the tower section.
                registroCompleto.TorreVisivel = gerRevenda.TipoMarca.Equals("Q");

                // The quantity field stays editable unless the company parameter blocks it.
                registroCompleto.EdtQtdPretendidaHabilitado = !(parametrosGerais.BloqueiaQtdInteresse.GetValueOrDefault('N') == 'S');

                registroCompleto.TabEntrevistaRENNOTIAVisivel = gerRevenda.Marca.Equals("RENNOTIA") && (contato.TipoSistematica.GetValueOrDefault('N') == 'S');

                // The contact's form of contact and traffic origin win when positive. Otherwise
                // vehicle parameters supply defaults, so an origin of 0 on the contact takes the
                // parameter's origin.
                registroCompleto.CbFormaContato = (contato.FormaContato > 0) ? contato.FormaContato : parametrosGeraisVeiculos.FormaContato;
                registroCompleto.CbOrigemTrafego = contato.OrigemTrafego.GetValueOrDefault(0) > 0 ? contato.OrigemTrafego.GetValueOrDefault(0) : parametrosGeraisVeiculos.OrigemTrafego;
                registroCompleto.TipoContato = parametrosGeraisVeiculos.TipoContato;
                registroCompleto.SubTipoContato = parametrosGeraisVeiculos.SubTipoContato;
                registroCompleto.Departamento = contato.Departamento;

                #region Metodos Inicio
                // Types Q and T relabel the tabs for machines instead of vehicles.
                if (System.Text.RegularExpressions.Regex.IsMatch(gerRevenda.TipoMarca, "^[QT]$", System.Text.RegularExpressions.RegexOptions.None, TimeSpan.FromSeconds(1)))
                {
                    registroCompleto.TabVeiculoInteresseTexto = "Máquina de Interesse";
                    registroCompleto.TabVeiculoClienteTexto = "Máquina do Cliente (Bolsa)";
                    registroCompleto.GridVeiculoClienteTexto = "Máquinas(s) do Cliente";
                }

                // Runs before the vehicle load, which can overwrite Marca and the model fields but
                // not the visibility flags set here.
                ControleCamposUsuario(request, registroCompleto);

                CarregaDadosVeiculo(request, registroCompleto, gerRevenda);

                ControleCamposTestDrive(request, registroCompleto);

                // Last label step, so its tab text replaces the machine label when both apply.
                ControleCamposVw(registroCompleto, gerRevenda);

                // A contact without a department takes the requesting user's seller department.
                if (registroCompleto.Departamento <= 0) { registroCompleto.Departamento = new FatVendedorModulo().ObterDepartamento(request.Empresa, request.Revenda, request.Usuario); }
                #endregion
            }

            return registroCompleto;
        }
        #endregion

        #region "Metodos Inicio Opcionais Frm"

        /// <summary>
        /// Lists every optional of request.Modelo for the company, with Marcado S when the exchange
        /// record for request.Placa already holds it. The request object supplies the parameters by
        /// property name.
        /// </summary>
        public List<ItemOpcionalModel> ListaOpcionais(ListaOpcionalRequestModel request)
        {
            // The description shows the public optional code in brackets before the name. Ordering
            // by model, then optional, keeps the list stable.
            var sql = @"  SELECT  '[' + VOM.OPCIONAL_PUB + '] '+ VOP.DES_OPCIONAL Descricao,
                                                                        CASE 
                                                                            WHEN VBO.OPCIONAL IS NOT NULL THEN
                                                                                'S'
                                                                            ELSE
                                                                                'N'
                                                                        END Marcado
                                                                FROM    VEI_OPCIONAL_MODELO VOM
                                                                INNER   JOIN VEI_OPCIONAL VOP
                                                                ON      VOP.OPCIONAL = VOM.OPCIONAL
                                                                LEFT    JOIN VEI_BOLSA_OPCIONAL VBO
                                                                ON      VBO.EMPRESA = VOM.EMPRESA
                                                                AND     VBO.MODELO = VOM.MODELO
                                                                AND     VBO.OPCIONAL = VOM.OPCIONAL
                                                                AND     VBO.PLACA = :Placa
                                                                WHERE   VOM.EMPRESA = :Empresa
                                                                AND     VOM.MODELO = :Modelo
                                                                ORDER   BY VOM.MODELO, 
                                                                        VOM.OPCIONAL";

            return DbContext.ObterLista<ItemOpcionalModel>(sql, request);
        }

        #endregion

        #region "Veículo do Cliente"

        /// <summary>
        /// Lists the customer's vehicles from three sources joined by UNION ALL: record sheets
        /// where the customer is current owner (Ficha), the exchange list (Bolsa) and appraisals
        /// (Avaliação). UNION ALL keeps duplicates, so a plate found in two sources appears once
        /// per source, and the Cadastro column tells them apart.
        /// </summary>
        public List<VeiculosClienteModel> VeiculosCliente(int cliente)
        {
            // Column names come from this first branch. Sheet rows get mileage 0 and, like
            // appraisal rows, the lowest VEI_SITUACAO code with location E; exchange rows keep
            // their own SITUACAO.
            var sql = @"   SELECT  F.MODELO Modelo,
                                                                            F.ANO_MODELO AnoModelo,
                                                                            F.ANO_FABRICACAO AnoFabricacao,
                                                                            F.COR Cor,
                                                                            C.DES_COR DesCor,
                                                                            F.COMBUSTIVEL Combustivel,
                                                                            F.PLACA Placa,
                                                                            CAST('Ficha' AS VARCHAR(10)) Cadastro,
                                                                            CAST(F.DTA_VENDA AS DATE) DtaAquisicao,
                                                                            CAST('0' AS NUMERIC(7)) Kilometragem,
                                                                            FA.FAMILIA Familia,
                                                                            FA.DES_FAMILIA DesFamilia,
                                                                            NULL ValPretendido,
                                                                            '' DesVeiculo,
                                                                            (   SELECT  MIN(VS.SITUACAO)
                                                                                FROM    VEI_SITUACAO VS
                                                                                WHERE   VS.EMPRESA = F.EMPRESA
                                                                                AND     VS.LOCALIZACAO = 'E') Situacao
                                                                    FROM    OFI_FICHA_SEGUIMENTO F
                                                                    INNER   JOIN OFI_FICHA_PROPRIETARIO P
                                                                    ON      F.CHASSI = P.CHASSI
                                                                    INNER   JOIN VEI_COR C
                                                                    ON      F.EMPRESA = C.EMPRESA
                                                                    AND     F.COR = C.COR
                                                                    LEFT    JOIN VEI_MODELO M
                                                                    ON      M.EMPRESA = F.EMPRESA
                                                                    AND     M.MODELO = F.MODELO
                                                                    LEFT    JOIN VEI_FAMILIA FA
                                                                    ON      FA.EMPRESA = F.EMPRESA
                                                                    AND     FA.FAMILIA = M.FAMILIA
                                                                    WHERE   P.CLIENTE = :Cliente
                                                                    AND     P.PROPRIETARIO_ATUAL = 'S'
                                                                    UNION ALL
                                                                    SELECT  B.MODELO,
                                                                            B.ANO_MODELO,
                                                                            B.ANO_FABRICACAO,
                                                                            B.COR,
                                                                            C.DES_COR,
                                                                            B.COMBUSTIVEL,
                                                                            B.PLACA,
                                                                            CAST('Bolsa' AS VARCHAR(10)),
                                                                            CAST(B.DTA_AQUISICAO AS DATE) DTA_AQUISICAO,
                                                                            B.KILOMETRAGEM,
                                                                            FA.FAMILIA,
                                                                            FA.DES_FAMILIA,
                                                                            B.VAL_PRETENDIDO,
                                                                            B.DES_VEICULO,
                                                                            B.SITUACAO
                                                                    FROM    VEI_BOLSA_VEICULO B
                                                                    INNER   JOIN VEI_COR C
                                                                    ON      B.EMPRESA = C.EMPRESA
                                                                    AND     B.COR = C.COR
                                                                    LEFT    JOIN VEI_FAMILIA FA
                                                                    ON      FA.EMPRESA = B.EMPRESA
                                                                    AND     FA.FAMILIA = B.FAMILIA
                                                                    WHERE   B.PROPRIETARIO = :Cliente
                                                                    UNION ALL
                                                                    SELECT  CAST(A.MODELO AS VARCHAR(20)),
                                                                            A.ANO_MODELO,
                                                                            A.ANO_FABRICACAO,
                                                                            A.COR,
                                                                            C.DES_COR,
                                                                            A.COMBUSTIVEL,
                                                                            A.PLACA,
                                                                            CAST('Avaliação' AS VARCHAR(10)),
                                                                            CAST(A.DTA_AQUISICAO AS DATE) DTA_AQUISICAO,
                                                                            A.KILOMETRAGEM,
                                                                            NULL FAMILIA,
                                                                            '' DES_FAMILIA,
                                                                            NULL VAL_PRETENDIDO,
                                                                            '' DesVeiculo,
                                                                            (   SELECT  MIN(VS.SITUACAO)
                                                                                FROM    VEI_SITUACAO VS
                                                                                WHERE   VS.EMPRESA = A.EMPRESA
                                                                                AND     VS.LOCALIZACAO = 'E') Situacao
                                                                    FROM    VEI_AVALIACAO A
                                                                    INNER   JOIN VEI_COR C
                                                                    ON      A.EMPRESA = C.EMPRESA
                                                                    AND     A.COR = C.COR
                                                                    WHERE   A.CLIENTE = :Cliente";

            return DbContext.ObterLista<VeiculosClienteModel>(sql, new { cliente });
        }

        #endregion

        #region "Metodos Gravar"
        public CacInteresseFaaCliModel ObterRegistroCacInteresse(CacInteresseFaaCliBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Passes straight through to CacInteresse, with the optional transaction.
            return CacInteresse.ObterRegistroCacInteresse(identificadorRegistro, transaction);
        }

        /// <summary>
        /// Returns an error text when Drabetix DI is in use, the model's brand is DRABETIX and the
        /// model has no entry in the Evtanix sheet. Otherwise it returns an empty string.
        /// </summary>
        private string VerificaModeloFichaEvtanix(CacInteresseFaaCliModel registro)
        {
            // Brand name reached from the model through its family. The left joins give null when
            // a link is missing, and the null-safe comparison below treats that as no match.
            var marca = DbContext.ObterScalar<string>(@" SELECT  GM.NOME_MARCA
                                                          FROM    VEI_MODELO VM
                                                          LEFT    JOIN VEI_FAMILIA VF
                                                          ON      VF.FAMILIA = VM.FAMILIA
                                                          AND     VF.EMPRESA = VM.EMPRESA
                                                          LEFT    JOIN GER_MARCA GM
                                                          ON      GM.MARCA = VF.MARCA
                                                          WHERE   VM.EMPRESA = :Empresa
                                                          AND     VM.MODELO = :Modelo", registro);

            // When this returns false, the model is accepted without the sheet check.
            var drabetixDealerIntegration = new NisParametroModulo().UtilizaDrabetixDi(registro.Empresa, registro.Empresa);

            if (drabetixDealerIntegration)
            {
                if (marca?.ToUpper() == "DRABETIX")
                {
                    // The model must be linked to an integration vehicle row that has a sheet
                    // entry, a return summary and integration parameters for the same company. Any
                    // match returns an ID.
                    var sql = @" SELECT  NDV.ID
                                                                   FROM    NIS_DI_VEICULO NDV
                                                                   INNER   JOIN NIS_DI_FICHA_EVTANIX NDFG
                                                                   ON      NDFG.ID_NISDIVEI = NDV.ID
                                                                   INNER   JOIN NIS_DI_RESUMO_RETORNO NDRR
                                                                   ON      NDRR.ID = NDFG.ID_NISDIRESRET
                                                                   INNER   JOIN NIS_DI_PARAMETRO_INTEGRACAO NDPI
                                                                   ON      NDPI.ID = NDRR.ID_NISDIPARINT
                                                                   INNER   JOIN VEI_MODELO VM
                                                                   ON      VM.MODELO = NDV.CODIGO_EIM_VEICULO_DRABETIX
                                                                   AND     VM.EMPRESA = NDPI.EMPRESA
                                                                   WHERE   VM.EMPRESA = :Empresa
                                                                   AND     VM.MODELO = :Modelo";

                    // No ID means no sheet entry, so the error text is returned for ValidarDados
                    // to add to its list.
                    if (string.IsNullOrWhiteSpace(DbContext.ObterScalar<string>(sql, registro)))
                    {
                        return "Modelo Não Atende ao Padrão da Ficha Evtanix Veículos Drabetix. Necessita ser Alterado.";
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Adds three more required fields when the user's record demands them. It appends to the
        /// caller's list instead of throwing.
        /// </summary>
        private void ValidarCamposUsuario(CacInteresseFaaCliModel registro, List<string> erros)
        {
            GerUsuarioModulo GerUsuarioModulo = new GerUsuarioModulo();

            var usuario = GerUsuarioModulo.ObterRegistroGerUsuario(registro.Usuario) ?? new GerUsuarioBcoDadosModel { };

            if (usuario.RegistrarCampoObrigatorio.GetValueOrDefault('N') == 'S')
            {
                // DateTime.MinValue stands for an unset purchase forecast.
                if (registro.DtaFechamento == DateTime.MinValue) { erros.Add("Previsão de Compra"); }
                // Nullable answers default to '\0', which is not a letter, so an unset value
                // counts as missing.
                if (!char.IsLetter(registro.ApresentadoNu.GetValueOrDefault())) { erros.Add("Veículo Apresentado"); }
                if (!char.IsLetter(registro.TesteDriveNu.GetValueOrDefault())) { erros.Add("Test-Drive"); }
            }
        }

        /// <summary>
        /// Collects every missing field and throws once. The exception is an unknown model, which
        /// throws at once before the other checks.
        /// </summary>
        private void ValidarDados(CacInteresseFaaCliModel registro)
        {
            List<string> erros = new List<string> { };

            if (string.IsNullOrWhiteSpace(registro.Modelo)) { erros.Add("Modelo"); }
            else
            {
                // Existence is checked within registro.Empresa, and the sheet check runs only for
                // models that exist.
                if (!new VeiModeloModulo().ModeloExiste(registro.Modelo, registro.Empresa))
                {
                    throw new BeltaroException("O Modelo informado deve ser válido.");
                }
                else
                {
                    var fichaEvtanix = VerificaModeloFichaEvtanix(registro);
                    if (!fichaEvtanix.IsNullOrEmpty()) { erros.Add(fichaEvtanix); }
                }
            }

            // Requires a letter, so '\0' or a blank character fails.
            if (!char.IsLetter(registro.PretendidoNu)) { erros.Add("Interesse em Novo/Usado"); }
            if (registro.Departamento <= 0) { erros.Add("Departamento"); }

            ValidarCamposUsuario(registro, erros);

            if (erros.IsAny())
            {
                string mensagem = string.Join(", ", erros.ToArray());
                // Replaces the last ", " with " e ", so "Modelo, Departamento, Test-Drive" becomes
                // "Modelo, Departamento e Test-Drive". A single item stays unchanged.
                mensagem = Regex.Replace(mensagem, ", ([^,]*)$", " e $1", RegexOptions.None, TimeSpan.FromSeconds(1));
                // The prefix is singular for one error and plural for more.
                throw new BeltaroException((erros.Count > 1 ? "Campos Inválidos: " : "Campo Inválido: ") + mensagem);
            }
        }
        /// <summary>
        /// Validates, fills derived fields through CacInteresse and inserts the record. When a row
        /// was created, it updates the contact's department and returns the record reread by its
        /// Interesse key; otherwise it returns null.
        /// </summary>
        public CacInteresseFaaCliModel CriaRegistroCacInteresse(CacInteresseFaaCliModel registro, IDbTransaction transaction = null)
        {
            ValidarDados(registro);

            CacInteresse.PopulaCamposGravar(registro);

            if (CacInteresse.CriaCacInteresse(registro, transaction) > 0)
            {
                CacInteresse.AtualizaDepContato(registro, transaction);

                return CacInteresse.ObterRegistroCacInteresse(new CacInteresseFaaCliBaseModel() { Interesse = registro.Interesse });
            }

            return null;
        }

        public string AlteraRegistroCacInteresse(CacInteresseFaaCliEstruturaUpdateModel estruturaUpdate, IDbTransaction transaction = null)
        {
            // The key from the identifier is copied into the new data, so validation and field
            // filling work on the record being changed.
            estruturaUpdate.NovosDadosRegistro.Interesse = estruturaUpdate.IdentificadorRegistro.Interesse;

            // Validation and field filling run before the try, so their exceptions reach the
            // caller unwrapped.
            ValidarDados(estruturaUpdate.NovosDadosRegistro);

            CacInteresse.PopulaCamposGravar(estruturaUpdate.NovosDadosRegistro);

            try
            {
                int retorno = CacInteresse.AlteraCacInteresse(estruturaUpdate, transaction);

                // The contact's department is updated only when the update touched a row.
                if (retorno > 0)
                {
                    CacInteresse.AtualizaDepContato(estruturaUpdate.NovosDadosRegistro, transaction);

                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception ex)
            {
                // The full exception text, stack trace included, is appended to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'CAC_INTERESSE'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString());
            }
        }

        #endregion

        #region "Bolsa de Veículos Frm"
        /// <summary>
        /// Valida o registro selecionado antes de enviá-lo a bolsa
        /// </summary>
        public void ValidaSelecionar(VeiculosClienteModel selecionado)
        {
            // Rejects an empty selection first, then a vehicle without a plate; the plate,
            // together with the company, keys the exchange-list row.
            if (selecionado == null)
            {
                throw new BeltaroException("Nenhum veículo selecionado.");
            }

            if (string.IsNullOrWhiteSpace(selecionado.Placa))
            {
                throw new BeltaroException("Veículo sem Placa informada, não pode ser incluído na Bolsa de Veículos.");
            }
        }

        /// <summary>
        /// Valida os dados antes de criar/atualizar o registro na bolsa
        /// </summary>
        private void ValidaCamposBolsa(VeiBolsaVeiculoModel bolsa)
        {
            // Every required field is checked, so one message lists all that are missing.
            List<string> erros = new List<string> { };

            if (bolsa.Empresa <= 0) { erros.Add("Empresa"); }
            if (bolsa.RevendaOrigem <= 0) { erros.Add("Revenda de Origem"); }
            if (string.IsNullOrWhiteSpace(bolsa.Placa)) { erros.Add("Placa"); }
            if (string.IsNullOrWhiteSpace(bolsa.Modelo)) { erros.Add("Modelo"); }
            if (bolsa.Familia <= 0) { erros.Add("Família"); }
            if (string.IsNullOrWhiteSpace(bolsa.Cor)) { erros.Add("Cor"); }
            // Combustivel only needs to be present; any value passes.
            if (bolsa.Combustivel == null) { erros.Add("Combustível"); }
            if (bolsa.AnoModelo <= 0) { erros.Add("Ano Modelo"); }
            if (bolsa.ValPretendido <= 0) { erros.Add("Valor Pretendido"); }
            if (bolsa.Proprietario <= 0) { erros.Add("Proprietario"); }
            if (string.IsNullOrWhiteSpace(bolsa.Situacao)) { erros.Add("Situação"); }

            if (erros.IsAny())
            {
                string mensagem = string.Join(", ", erros.ToArray());
                mensagem = Regex.Replace(mensagem, ", ([^,]*)$", " e $1", RegexOptions.None, TimeSpan.FromSeconds(1));
                // For example, blank Placa and Cor give "Campos obrigatórios em branco: Placa e
                // Cor".
                throw new BeltaroException((erros.Count > 1 ? "Campos obrigatórios" : "Campo obrigatório") + " em branco: " + mensagem);
            }
        }

        /// <summary>
        /// Cria/atualiza o registro na bolsa
        /// </summary>
        public string AtualizaBolsa(VeiBolsaVeiculoModel bolsa, IDbTransaction transaction = null)
        {
            // Throws before touching the database if a required field is missing.
            ValidaCamposBolsa(bolsa);

            // The entry date becomes today, with no time part, on insert and on every update.
            bolsa.DtaBolsa = DateTime.Now.Date;

            // One upsert keyed by company and plate: an existing row gets every listed column
            // replaced, otherwise a new row is inserted. Oracle needs FROM DUAL for a SELECT
            // without a table, and SQL Server requires MERGE to end with a semicolon, hence the
            // two database-dependent pieces.
            string sql = @"   MERGE   INTO VEI_BOLSA_VEICULO VB
                            USING   (SELECT :Empresa Empresa, :Placa Placa, :RevendaOrigem RevendaOrigem, :Proprietario Proprietario,
                                            :Cor Cor, :Modelo Modelo, :Familia Familia, :Situacao Situacao, :AnoModelo AnoModelo,
                                            :Combustivel Combustivel, :DtaBolsa DtaBolsa, :ValPretendido ValPretendido,
                                            :AnoFabricacao AnoFabricacao, :DesVeiculo DesVeiculo, :DtaAquisicao DtaAquisicao,
                                            :Kilometragem Kilometragem, :ElegivelRenault ElegivelRenault
                                    " + (DbContext.IsOracle() ? "FROM DUAL" : "") + @") Sub
                            ON      (VB.EMPRESA = Sub.Empresa
                            AND     VB.PLACA = Sub.Placa)
                            WHEN MATCHED THEN
                                    UPDATE  SET REVENDA_ORIGEM = Sub.RevendaOrigem,
                                            PROPRIETARIO = Sub.Proprietario,
                                            COR = Sub.Cor,
                                            MODELO = Sub.Modelo,
                                            FAMILIA = Sub.Familia,
                                            SITUACAO = Sub.Situacao,
                                            ANO_MODELO = Sub.AnoModelo,
                                            COMBUSTIVEL = Sub.Combustivel,
                                            DTA_BOLSA = Sub.DtaBolsa,
                                            VAL_PRETENDIDO = Sub.ValPretendido,
                                            ANO_FABRICACAO = Sub.AnoFabricacao,
                                            DES_VEICULO = Sub.DesVeiculo,
                                            DTA_AQUISICAO = Sub.DtaAquisicao,
                                            KILOMETRAGEM = Sub.Kilometragem,
                                            ELEGIVEL_RENAULT = Sub.ElegivelRenault
                            WHEN NOT MATCHED THEN
                                    INSERT  (   PLACA, EMPRESA, REVENDA_ORIGEM, PROPRIETARIO,
                                                COR, MODELO, FAMILIA, SITUACAO, ANO_MODELO,
                                                COMBUSTIVEL, DTA_BOLSA, VAL_PRETENDIDO, ANO_FABRICACAO,
                                                DES_VEICULO, DTA_AQUISICAO, KILOMETRAGEM, ELEGIVEL_RENAULT)
                                    VALUES  (   Sub.Placa, Sub.Empresa, Sub.RevendaOrigem, Sub.Proprietario,
                                                Sub.Cor, Sub.Modelo, Sub.Familia, Sub.Situacao, Sub.AnoModelo,
                                                Sub.Combustivel, Sub.DtaBolsa, Sub.ValPretendido, Sub.AnoFabricacao,
                                                Sub.DesVeiculo, Sub.DtaAquisicao, Sub.Kilometragem, Sub.ElegivelRenault)" + (DbContext.IsSqlServer() ? ";" : "");


            try
            {
                int retorno = DbContext.Execute(sql, bolsa, transaction);

                // A MERGE touches one row either way, so any positive count is reported as
                // success.
                if (retorno > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception ex)
            {
                // Database errors are rewrapped with their full text, stack trace included.
                throw new BeltaroException("Erro ao atualizar a Bolsa." + ex.ToString());
            }
        }
        #endregion
    }
}
