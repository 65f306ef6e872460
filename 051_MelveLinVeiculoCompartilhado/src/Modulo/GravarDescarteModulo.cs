/*
 * Records the discard of a CRM contact, and optionally the inactivation of its client, after a
 * series of database checks; it also serves the list of discard reasons and two helper checks.
 * GravarDescarte first validates interest, proposals, contact form, reason and user permission,
 * each failure throwing a BeltaroException. It then updates FAT_CLIENTE flags and, for a positive
 * contact, runs the GM CRM integration when enabled. Next it replaces the contact's
 * CAC_PROVIDENCIA entry with a discard entry, and for some brands it pushes a status update
 * through LanreriaParametroModulo. ExisteProposta and VerificaInteresseContato are called by
 * GravarDescarte and are also public on their own.
 */
using System;
using System.Collections.Generic;
using MelveLin.Infra.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Fabrica.Ralretor;
using Microsoft.IdentityModel.Tokens;
using MelveLin.VeiculoCompartilhado.Model;
using MelveLin.Pecas.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.Fabrica.Selrozo.Modulo;
using MelveLin.Fabrica.Lorneren.Modulo;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.DTO.Models.CRM;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    /// <summary>
    /// Has no fields of its own: every method works through the inherited DbContext and helper
    /// modules created per call, so calls share no state beyond the database.
    /// </summary>
    public class GravarDescarteModulo : BaseModulo
    {
        /// <summary>
        /// Every check that reads data and can reject the request runs before the first update, so
        /// a missing interest, an open proposal, an unknown contact form or reason, or a missing
        /// permission leaves the database untouched.
        /// </summary>
        public void GravarDescarte(GravarDescarteModel dados)
        {
            // Stays 0 unless the LANRERIA branch finds an empty CODIGO_MYHONDA, and is only read
            // there as CodigoMotivo.
            var gv_HCIN_ID_STATUS = 0;
            // Set to "S" or "N" in both branches below before any read; feeds the GM integration
            // option and the new providencia record.
            string GV_DMS_PERGUNTA_FALOU;

            FuncoesGerais funcoesGerais = new FuncoesGerais();
            // Built for the request's company and dealer so that Marca, read later, picks the
            // brand-specific LANRERIA step.
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(dados.Empresa, dados.Revenda);
            LanreriaParametroModulo lanreriaParametroModulo = new LanreriaParametroModulo();
            CacProvidenciaModulo cacProvidenciaModulo = new CacProvidenciaModulo();

            try
            {
                // The contact's current PROVIDENCIA number, kept until RemoveProvidencia drops
                // that entry before the discard entry is written.
                var novo_registro = Convert.ToInt32(DbContext.Obter<string>(@"select
	                                                        PROVIDENCIA
                                                        from
	                                                        CAC_PROVIDENCIA
                                                        where
	                                                        empresa = :Empresa
	                                                        and revenda = :Revenda
	                                                        and contato = :Contato", new { dados.Empresa, dados.Revenda, dados.Contato }));

				ParametrosVerificaInteresseContato parametrosVerificaInteresseContato = new ParametrosVerificaInteresseContato()
				{
					Contato = dados.Contato.ToString(),
					Empresa = dados.Empresa.ToString(),
					Revenda = dados.Revenda.ToString(),
				};

				// Called for its exception: when interest is mandatory and the contact has none,
				// the method throws and the discard stops here.
				var retornoInteresseContato = VerificaInteresseContato(parametrosVerificaInteresseContato);

                // Passing false counts proposals in any SITUACAO, so even one rejected-state row
                // blocks the discard; the 412 status travels with the exception.
                var existeProposta = ExisteProposta(false, dados.Empresa, dados.Revenda, dados.Contato);

                if (existeProposta)
                    throw new BeltaroException("Já existe proposta de venda para este contato. \n Para descartar o contato, rejeite a proposta de venda!", statusCode: 412);

                // Reads the contact's own contact form code, which then has to exist in
                // CAC_FORMA_CONTATO for the same company.
                var formaDeContato = Convert.ToInt32(DbContext.Obter<string>(@"select FORMA_CONTATO 
                                                                  from CAC_CONTATO
                                                                  WHERE EMPRESA = :Empresa
                                                                  and REVENDA  = :Revenda
                                                                  and CONTATO = :Contato",
                    new { dados.Empresa, dados.Revenda, dados.Contato }));

                var dadosFormaContato = DbContext.ToDictionary(@" select EMPRESA, FORMA_CONTATO, DES_FORMA_CONTATO, TIPO_FORMA_CONTATO
                                                      from CAC_FORMA_CONTATO
                                                      where FORMA_CONTATO = :FormaDeContato
                                                        and EMPRESA = :Empresa",
                    new { FormaDeContato = formaDeContato, dados.Empresa });

                // Both a null and an empty dictionary mean the code has no registered form, so the
                // discard is refused.
                if (dadosFormaContato == null || dadosFormaContato.Count == 0)
                {
                    throw new BeltaroException("Nenhuma forma de contato foi selecionada! \n Acesse Apollo > CRM Plus > Cadastros > Formas de Contato, e selecione o tipo de contato.");
                }

                // Only an active reason (INATIVO_CONSULTAS null or 'N') of this company and dealer
                // is accepted; unlike GetDescartarContato, TIPO_MOTIVO is not filtered here.
                var dadosMotivo = DbContext.ToDictionary(@"select EMPRESA, REVENDA, MOTIVO, DES_MOTIVO, TIPO_MOTIVO, CODIGO_MYHONDA
                                                                     from GER_MOTIVO
                                                                     where coalesce(INATIVO_CONSULTAS,'N') = 'N'
                                                                     and MOTIVO = :MotivoDescarte
                                                                     and EMPRESA = :Empresa
                                                                     and REVENDA = :Revenda
                                                                     order by EMPRESA, REVENDA, DES_MOTIVO ",
                     new { dados.MotivoDescarte, dados.Empresa, dados.Revenda });

                if (dadosMotivo == null || dadosMotivo.Count == 0)
                {
                    throw new BeltaroException("Cadastre os motivos de descarte de cliente para continuar!");
                }

                string marca = gerRevendaModulo.Marca;

                // The permission checked depends on the operation: inactivation needs one function
                // code, a plain discard another, and only one of the two is ever checked.
                if (dados.InativarCliente)
                {
                    if (!funcoesGerais.PermissaoFuncao(dados.Usuario, 647))
                    {
                        throw new BeltaroException("Este usuário não possui permissão para inativar o cliente. \n Favor solicitar autorização para inativar o cliente.");
                    }
                }
                else
                {
                    if (!funcoesGerais.PermissaoFuncao(dados.Usuario, 578))
                    {
                        throw new BeltaroException("Este usuário não possui permissão para descartar o cliente. \n Favor solicitar autorização para descartar o cliente.");
                    }
                }

                // A Procon request sets ACEITA_CONTATADO to 'N'. When InativarCliente is also set,
                // the later update writes the same 'N' again.
                if (dados.Procon)
                {
                    DbContext.Execute(@"update FAT_CLIENTE set PROCON = 'S',
                                             ACEITA_CONTATADO = 'N'
                                            where CLIENTE = :Cliente",
                    new { dados.Cliente });
                }

                // Turns the boolean into the "S"/"N" flag form used by the integration and by
                // IncluirProvidencia.
                if (dados.PerguntaFalouComCliente)
                {
                    GV_DMS_PERGUNTA_FALOU = "S";
                }
                else
                {
                    GV_DMS_PERGUNTA_FALOU = "N";
                }

                // The Cliente > 0 guard keeps the update from running with an empty client id.
                if (dados.Cliente > 0 && dados.InativarCliente)
                {
                    DbContext.Execute(@"update FAT_CLIENTE set ACEITA_CONTATADO = 'N'
                                        where CLIENTE = :Cliente",
                     new { dados.Cliente });
                }

                if (dados.Contato > 0)
                {
                    // The GM integration runs only when VerificaIntegracao reports it for this
                    // contact; otherwise the flow goes straight to the providencia update.
                    if (CacIntegraCrmGM.VerificaIntegracao(dados.Empresa, dados.Revenda, dados.Contato))
                    {
                        try
                        {
                            // The local reason is mapped to the GM reason once and reused by the
                            // first two integration calls; the last two send -1 instead.
                            var motivoGM = CacIntegraCrmGM.cacIntegraCrmGM.BuscaMotivoGM(dados.Empresa, dados.Revenda, dados.MotivoDescarte);

                            // Four FazIntegracao calls run in a fixed order with metodo 4, 3, 1
                            // and 11; only the last sets fecha and opcao to true, and only the
                            // second asks CrmGmNovoUsado for the new/used flag.
                            CacIntegraCrmGM.FazIntegracao(new CacFazIntegracaoGM()
                            {
                                empresa = dados.Empresa,
                                revenda = dados.Revenda,
                                contato = dados.Contato,

                                metodo = 4,
                                motivoGM = motivoGM,
                                opcao = GV_DMS_PERGUNTA_FALOU == "S" ? true : false,
                                fecha = false,
                                veiculoNovo = false
                            });

                            // The instance exists only to call CrmGmNovoUsado; the integration
                            // calls themselves go through the static FazIntegracao.
                            CacIntegraCrmGM cacIntegraCrmGM = new CacIntegraCrmGM();

                            CacIntegraCrmGM.FazIntegracao(new CacFazIntegracaoGM()
                            {
                                empresa = dados.Empresa,
                                revenda = dados.Revenda,
                                contato = dados.Contato,

                                metodo = 3,
                                motivoGM = motivoGM,
                                opcao = false,
                                fecha = false,
                                veiculoNovo = cacIntegraCrmGM.CrmGmNovoUsado(dados.Empresa, dados.Revenda, dados.Contato)
                            });

                            CacIntegraCrmGM.FazIntegracao(new CacFazIntegracaoGM()
                            {
                                empresa = dados.Empresa,
                                revenda = dados.Revenda,
                                contato = dados.Contato,

                                metodo = 1,
                                motivoGM = -1,
                                opcao = false,
                                fecha = false,
                                veiculoNovo = false
                            });

                            CacIntegraCrmGM.FazIntegracao(new CacFazIntegracaoGM()
                            {
                                empresa = dados.Empresa,
                                revenda = dados.Revenda,
                                contato = dados.Contato,

                                metodo = 11,
                                motivoGM = -1,
                                opcao = true,
                                fecha = true,
                                veiculoNovo = false
                            });
                        }
                        catch (Exception ex)
                        {
                            throw new BeltaroException(ex.Message);
                        }
                    }

                    // Removing the current entry before adding the discard entry leaves the
                    // contact with the discard as its providencia.
                    cacProvidenciaModulo.RemoveProvidencia(dados.Empresa, dados.Revenda, dados.Contato, novo_registro);
                
                    // The contact form code goes in twice, the user id twice, and the reason code
                    // separately. With reason "Comprou em outra loja" and message "Sem retorno",
                    // the text becomes "Descarte de contato: Comprou em outra loja.\nSem retorno".
                    cacProvidenciaModulo.IncluirProvidencia(
                        dados.Empresa,
                        dados.Revenda,
                        dados.Contato,
                        dados.Usuario,
                        dados.Usuario,
                        Convert.ToInt32(dadosFormaContato["FORMA_CONTATO"]),
                        Convert.ToInt32(dadosFormaContato["FORMA_CONTATO"]),
                        "Descarte de contato: " + dadosMotivo["DES_MOTIVO"].ToString() + ".\n" + dados.MensagemDescarte,
                        null,
                        Convert.ToInt32(dadosMotivo["MOTIVO"]),
                        true,
                        "",
                        GV_DMS_PERGUNTA_FALOU,
                        "S",
                        "T",
                        null,
                        null);

                    // Exact, case-sensitive match on the dealer's brand; other brands finish
                    // without the LANRERIA update.
                    if (marca == "RALRETOR" || marca == "CHRY" || marca == "JEEP")
                    {
                        // The reason code is read again from GER_MOTIVO so the LANRERIA status can
                        // depend on whether CODIGO_MYHONDA is filled. When it is null or empty,
                        // the reason sent becomes 4. Otherwise it stays at the initial 0.
                        var motivoid = Convert.ToInt32(dadosMotivo["MOTIVO"].ToString());

                        // Holds a bool despite its name: true when the CODIGO_MYHONDA read for
                        // this reason is null or empty.
                        var cod_motivo_lanreria = string.IsNullOrEmpty(DbContext.Obter<string>(@"SELECT GM.CODIGO_MYHONDA 
                                            FROM GER_MOTIVO GM 
                                           WHERE GM.EMPRESA = :Empresa
                                             AND GM.REVENDA = :Revenda
                                             AND GM.MOTIVO  = :Motivo",
                        new { dados.Empresa, dados.Revenda, Motivo = motivoid }));

                        if (cod_motivo_lanreria)
                            gv_HCIN_ID_STATUS = 4;

                        // CodigoStatus is always 4 here while CodigoMotivo is either 0 or 4 as set
                        // above; the remaining fields are sent blank or zero, and DtaAgendamento
                        // takes the current local time.
                        VeiAtualizaCRMFCAModel lanreriaModelAtualiza = new VeiAtualizaCRMFCAModel
                        {
                            Empresa = dados.Empresa,
                            Revenda = dados.Revenda,
                            Contato = dados.Contato,
                            CodigoStatus = 4,
                            Usuario = dados.Usuario,
                            CodigoMotivo = gv_HCIN_ID_STATUS,
                            Providencia = 0,
                            FormaContato = 0,
                            Cliente = 0,
                            ProdutoComprado = "",
                            Chassi = "",
                            Descricao = dados.MensagemDescarte,
                            Vendedor = "",
                            Agendador = "",
                            DtaAgendamento = DateTime.Now
                        };

                        lanreriaParametroModulo.AtualizaCRMFCA(lanreriaModelAtualiza);
                    }
                }
                else
                {
                    // A contact number of zero or less is rejected here; the Procon and
                    // inactivation updates above run before this check.
                    throw new BeltaroException("Operação nâo permitida");
                }
            }
            catch (BeltaroException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex.Message);
            }
        }

        /// <summary>
        /// Lists the reasons a user can pick for a discard: active ones of the given company and
        /// dealer whose TIPO_MOTIVO is '*', ordered by description first, with columns aliased to
        /// the DTO's property names.
        /// </summary>
        public List<ReturnDescartarContato> GetDescartarContato(int empresa, int revenda)
        {
            return DbContext.ObterLista<ReturnDescartarContato>(@"select
	                                                                    EMPRESA Empresa,
	                                                                    REVENDA Revenda,
	                                                                    MOTIVO Motivo,
	                                                                    DES_MOTIVO DesMotivo,
	                                                                    TIPO_MOTIVO TipoMotivo
                                                                    from
	                                                                    GER_MOTIVO
                                                                    where
	                                                                    coalesce(INATIVO_CONSULTAS,
	                                                                    'N') = 'N'
	                                                                    and EMPRESA = :empresa
	                                                                    and REVENDA = :revenda
	                                                                    and TIPO_MOTIVO = '*'
                                                                    order by
	                                                                    DES_MOTIVO,
	                                                                    EMPRESA,
	                                                                    REVENDA",
            new { empresa, revenda });
        }

        /// <summary>
        /// Counts proposals for the contact. With ApenasResgate true, only rows whose SITUACAO
        /// differs from '0' count; any count above zero returns true.
        /// </summary>
        public bool ExisteProposta(bool ApenasResgate, int empresa, int revenda, long contato)
        {
            string query = @"select count(*) 
                            from VEI_PROPOSTA 
                           where EMPRESA = :empresa
                             and REVENDA = :revenda
                             and CONTATO = :contato";

            if (ApenasResgate)
            {
                // Appended after the contact filter so it adds one more AND condition to the same
                // WHERE clause.
                query += "  and SITUACAO <> '0' ";
            }

            return (Convert.ToInt32(DbContext.Obter<string>(query, new { empresa, revenda, contato }))) > 0;
        }

		/// <summary>
		/// Reads the dealer's VEI_PARAMETRO row and, only when INTERESSE_OBRIGATORIO is "S",
		/// requires a CAC_INTERESSE row for the contact. Since a missing interest throws, any
		/// returned object has PossuiInteresse true.
		/// </summary>
		public RespostaVerificaInteresseContato VerificaInteresseContato(ParametrosVerificaInteresseContato ParametrosVerificaInteresse)
        {
			RespostaVerificaInteresseContato respostaVerificaInteresseContato = new RespostaVerificaInteresseContato();

			string queryParemetrosInteresse = @"select *
                                   from VEI_PARAMETRO
                                     WHERE EMPRESA = :Empresa
                                     and REVENDA = :Revenda";

			var parametroInteresse = DbContext.ToDictionary(queryParemetrosInteresse, new { 
				Empresa = ParametrosVerificaInteresse.Empresa, 
				Revenda =ParametrosVerificaInteresse.Revenda });

			// Exactly "S" turns the rule on; any other value skips the CAC_INTERESSE lookup and
			// counts as having interest.
			if (parametroInteresse["INTERESSE_OBRIGATORIO"].ToString() == "S")
			{
				// The same query variable is reused for the interest lookup, keeping the same
				// :Empresa and :Revenda names plus :Contato.
				queryParemetrosInteresse = @" SELECT INTERESSE 
                      FROM CAC_INTERESSE 
                     WHERE EMPRESA = :Empresa
                       AND REVENDA = :Revenda
                       AND CONTATO = :Contato";

				var parametroInteresseRetorno = DbContext.ToDictionary(queryParemetrosInteresse, new 
				{
					Empresa = ParametrosVerificaInteresse.Empresa,
					Revenda = ParametrosVerificaInteresse.Revenda,
					Contato = ParametrosVerificaInteresse.Contato
				});

				// Only a null result counts as no interest here; the method does not check the row
				// count.
				if (parametroInteresseRetorno != null)
				{
					respostaVerificaInteresseContato.PossuiInteresse = true;
				}
				else
				{
					respostaVerificaInteresseContato.PossuiInteresse = false;
				}
			}
			else
			{
				respostaVerificaInteresseContato.PossuiInteresse = true;
			}

			// The message asks the user to register an interest, the step needed before a discard
			// can pass this check.
			if (!respostaVerificaInteresseContato.PossuiInteresse)
			{
				throw new BeltaroException($"Este contato não possui um interesse. \n Registre um interesse para continuar.");
			}

			return respostaVerificaInteresseContato;

		}
    }
}
