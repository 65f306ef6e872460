/*
 * Validation and lookup steps for opening a workshop service order, each reading the same database
 * through DbContext and optionally inside the caller's DbTransaction. Boolean results do not share
 * one meaning. VerificaCnpjCpf returns true when opening must be blocked and fills the message.
 * VerificaKm and LiberaNumeracaoOS return true when the value is acceptable. VerificaGeraNFVei
 * stops the flow with a BeltaroException that carries a yes/no dialog, and the caller calls it
 * again with the answer. LiberaNumeracaoOS and DiminueNumeroOS share the PrimeiroDigitoOS field,
 * so the brand-specific digit must be loaded before the number is reduced. VerificaKm,
 * BuscaKMCalculada and VerificaKmPacoteRenault together decide which kilometre value is checked.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using MelveLin.CRM.Modulo;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Oficina.Modulo.Checklist;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AberturaOSModulo : BaseModulo, IAberturaOSModulo
    {
        public int BuscaNroCheckin(int empresa, int revenda, string nroOs)
        {
            // Delegates the lookup to ofiOrdemServicoModulo with the same three keys.
            return ofiOrdemServicoModulo.BuscaNroCheckin(empresa, revenda, nroOs);
        }

        public void AtualizaNroCheckin(AberturaOSModel model, string nroCheckin)
        {
            // Collects the non-empty order numbers in the fixed order NroOS, NroOSExt, NroOSGar,
            // NroOSInt, NroOSRev, joined by commas; with NroOS "1001" and NroOSGar "1003" only,
            // the list becomes "1001,1003".
            string nrosOs = "";

            // Atualiza NRO_CHECKIN dos registros de OFI_ORDEM_SERVICO
            if (!string.IsNullOrEmpty(model.NroOS))
            {
                if (!string.IsNullOrEmpty(nrosOs))
                {
                    nrosOs += "," + model.NroOS;
                }
                else
                {
                    nrosOs += model.NroOS;
                }
            }

            if (!string.IsNullOrEmpty(model.NroOSExt))
            {
                if (!string.IsNullOrEmpty(nrosOs))
                {
                    nrosOs += "," + model.NroOSExt;
                }
                else
                {
                    nrosOs += model.NroOSExt;
                }
            }

            if (!string.IsNullOrEmpty(model.NroOSGar))
            {
                if (!string.IsNullOrEmpty(nrosOs))
                {
                    nrosOs += "," + model.NroOSGar;
                }
                else
                {
                    nrosOs += model.NroOSGar;
                }
            }

            if (!string.IsNullOrEmpty(model.NroOSInt))
            {
                if (!string.IsNullOrEmpty(nrosOs))
                {
                    nrosOs += "," + model.NroOSInt;
                }
                else
                {
                    nrosOs += model.NroOSInt;
                }
            }

            if (!string.IsNullOrEmpty(model.NroOSRev))
            {
                if (!string.IsNullOrEmpty(nrosOs))
                {
                    nrosOs += "," + model.NroOSRev;
                }
                else
                {
                    nrosOs += model.NroOSRev;
                }
            }

            // The list is pasted into the IN clause as text rather than bound as a parameter, so
            // the update runs only when every comma-separated entry parses as a long; one
            // non-numeric entry skips the whole update, as does an empty list or an empty check-in
            // number.
            if (!string.IsNullOrEmpty(nrosOs) && !string.IsNullOrEmpty(nroCheckin) && nrosOs.Split(',').All(nro => long.TryParse(nro, out _)))
            {
                string updt = $@"  update OFI_ORDEM_SERVICO set NRO_CHECKIN = :nroCheckin
                                where EMPRESA = :empresa
                                  and REVENDA = :revenda
                                  and NRO_OS in ({nrosOs})";
                // Empresa and Revenda come from the model, so every order in the list is updated
                // under the same company and store.
                DbContext.Execute(updt, new { nroCheckin, empresa = model.Empresa, revenda = model.Revenda });
            }
        }

        public bool UtilizaMyLorneren(int empresa, int revenda, DbTransaction conexao = null)
        {
            GerRevendaModulo moduloGerRevenda = new GerRevendaModulo(empresa, revenda);
            // Only Lorneren stores can use myLorneren; for other brands the parameter table is not read.
            if (moduloGerRevenda.Marca != "HOND")
            {
                return false;
            }

            // Only the exact value "S" enables the feature; a missing row, null or any other value
            // falls through to false.
            string Select = "select UTILIZA_MYHONDA from HON_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda";
            if (this.DbContext.ExecuteScalar<string>(Select, new { empresa, revenda }, conexao) == "S")
            {
                return true;
            }
            return false;
        }

        public bool PrismaJaUtilizado(int empresa, int revenda, string nroPrisma, string corPrisma, DbTransaction conexao = null)
        {
            // Counts orders that use the same prism number and colour and whose SITUACAO_OS is 0
            // or 1; orders in any other situation do not hold the prism.
            string Select = @"select 
                                coalesce(count(NRO_OS),0) NRO_OS 
                            from OFI_ORDEM_SERVICO where EMPRESA = :empresa and REVENDA = :revenda and NRO_PRISMA = :nroPrisma and COR_PRISMA = :corPrisma and SITUACAO_OS in (0,1) ";
            // True as soon as one such order exists; a new order should not reuse the prism.
            if (this.DbContext.ObterScalar<int>(Select, new { empresa, revenda, nroPrisma, corPrisma }, conexao) > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Returns null when nothing is missing; otherwise one message listing customer and model
        /// fields needed by myLorneren. A customer of 0 or less skips the customer checks.
        /// </summary>
        public string VerificaDadosMyLorneren(int empresa, string modelo, int cliente, DbTransaction conexao = null)
        {

            // Null stays the result unless either the customer block or the model block produced
            // text; customer and model errors are built separately and concatenated at the end.
            string retorno = null;
            string erro = "";

            if (cliente > 0 )
            {
                string SelectVerificaCliente = @"select FPF.CARTEIRA_HABILITACAO, 
                                       FPF.CARTEIRA_HABILITACAO_CATEG, 
                                       FPF.IDENTIDADE, 
                                       FPF.ORGAO_EXPEDIDOR_ID 
                                from FAT_CLIENTE FC 
                                    left outer join FAT_PESSOA_FISICA FPF 
                                                   on (FPF.CLIENTE = FC.CLIENTE) 
                                 where FC.CLIENTE = :cliente";

                // A null dictionary means no FAT_CLIENTE row matched; the left join still returns
                // a row for a customer with no FAT_PESSOA_FISICA record, with all four columns
                // empty.
                IDictionary<string, object> cliente1 = this.DbContext.ToDictionary(SelectVerificaCliente, new { cliente }, conexao);

                if (cliente1 == null)
                {
                    erro += "- Cliente válido";
                }
                else
                {

                    if (!string.IsNullOrEmpty(cliente1["CARTEIRA_HABILITACAO"]?.ToString()))
                    {
                        // Only checked when a licence number is present; Convert.ToInt32 of a null
                        // string gives 0, so a missing category is reported the same way as
                        // category 0.
                        if (Convert.ToInt32(cliente1["CARTEIRA_HABILITACAO_CATEG"]?.ToString()) == 0)
                        {
                            erro += "- Categoria da Carteira de Habilitação \n";
                        };
                    };

                    if (!string.IsNullOrEmpty(cliente1["IDENTIDADE"]?.ToString()))
                    {
                        // Likewise the issuing body is required only when an identity number is
                        // filled in.
                        if (string.IsNullOrEmpty(cliente1["ORGAO_EXPEDIDOR_ID"]?.ToString()))
                        {
                            erro += "- Órgão Expedidor da Identidade \n";
                        };
                    };

                    // The section heading is added only if this block found something, so a clean
                    // customer adds no text.
                    if (!string.IsNullOrEmpty(erro))
                        erro = "CADASTRO DO CLIENTE \n " + erro;
                };
            };

            // An empty model code skips the model block entirely, just as a non-positive customer
            // skips the customer block.
            string erroModelo = "";
                    if (!String.IsNullOrEmpty(modelo))
                {
                    string SelectVerificaModelo = @"select CODIGO_MODELO_MYHONDA 
                            from VEI_MODELO 
                                 where EMPRESA = :empresa
                                  and MODELO  = :modelo ";

                IDictionary<string, object> modelo1 = this.DbContext.ToDictionary(SelectVerificaModelo, new { empresa, modelo }, conexao);

                if (modelo1 == null)
                {
                    erroModelo += "- Modelo de Veículo válido";
                }
                else
                {
                    // A model row exists but has no myLorneren code; this is the only condition
                    // that produces the model section besides a missing row.
                    if (string.IsNullOrEmpty(modelo1["CODIGO_MODELO_MYHONDA"]?.ToString()))
                    {
                        erroModelo += "- Código do modelo no myLorneren \n";
                    };

                    if (!string.IsNullOrEmpty(erroModelo))
                        erroModelo = "CADASTRO DO MODELO \n" + erroModelo;
                };
            };

            // Example: customer with licence but category 0 and a model without code gives the
            // intro line, then "CADASTRO DO CLIENTE" with the category line, then "CADASTRO DO
            // MODELO" with the code line.
            if (!(string.IsNullOrEmpty(erro) && string.IsNullOrEmpty(erroModelo)))
            {
                retorno = "Verificar informação(ões) para o myLorneren: \n " + erro + erroModelo;
            };

            return retorno;
        }

        /// <summary>
        /// Returns true when the order must not be opened, with Mensagem holding the reason;
        /// returns false when the OBRIGA_CGCCPF_ABRE_OS parameter is not "S" or the document checks
        /// pass.
        /// </summary>
        public bool VerificaCnpjCpf(int empresa, int revenda, int cliente, ref string Mensagem, DbTransaction conexao = null, bool AutoShop = false)
        {
            if (((IDictionary<string, object>)moduloOfiParametro.OfiParametroDictionary(empresa, revenda, conexao))["OBRIGA_CGCCPF_ABRE_OS"]?.ToString() == "S")
            {
                if (AutoShop)
                {
                    // In AutoShop mode the parameterised "unidentified customer" is rejected
                    // outright before the document lookup; a null parameter never equals an int
                    // customer, so the check is then skipped.
                    int? clienteNaoIdentificado = cacParametroModulo.ObterClienteNaoIdentificado(empresa, revenda, conexao);
                    if (cliente == clienteNaoIdentificado)
                    {
                        // This branch and the invalid-document branch replace Mensagem, while the
                        // missing-document branch appends to what the caller passed in.
                        Mensagem = "Não é permitida abertura da O.S. para cliente não identificado (sem CPF/CNPJ).";
                        return true;
                    }

                }
                // Picks the CNPJ from the legal-person table for FISJUR 'J' and the CPF from the
                // natural-person table otherwise, cast to a number so one scalar covers both
                // kinds.
                string sql = @"select(case FISJUR when  'J'  then (Select cast(CGC as numeric(14)) 
                                                                    from FAT_PESSOA_JURIDICA where CLIENTE = :cliente) 
                            else (select CPF 
                                    from FAT_PESSOA_FISICA where CLIENTE = :cliente) 
                            end) FISJUR from FAT_CLIENTE where CLIENTE = :cliente";
                long cpfCnpj = this.DbContext.ExecuteScalar<long>(sql, new
                {
                    cliente
                }, conexao);
                // Zero or negative (including no document found) is treated as "not filled in".
                if (cpfCnpj <= 0)
                {
                    Mensagem = Mensagem + " \n Não é possível fazer abertura da O.S. sem antes informar o CPF/CNPJ deste cliente no seu cadastro.";
                    return true;
                }
                else if (!CNPUtils.CPFValido(cpfCnpj.ToString()) && !CNPUtils.CGCValido(cpfCnpj.ToString()))
                {
                    Mensagem = " \n CNPJ/CPF informado não é válido.";
                    return true;
                }
            }
            return false;
        }

        public IDictionary<string, object> DictionaryConServico(int Empresa, int Servico, DbTransaction dbTransaction = null)
        {
            // Joins the service with its labour item to add DES_RESUMIDA; a service whose
            // MAODEOBRA has no OFI_MAODEOBRA row is not returned.
            string sql = @"Select SERV.*, MO.DES_RESUMIDA from OFI_SERVICO SERV, OFI_MAODEOBRA MO where SERV.EMPRESA = :Empresa and SERV.SERVICO = :Servico
                                and MO.EMPRESA = SERV.EMPRESA and  MO.MAODEOBRA = SERV.MAODEOBRA";
            return this.DbContext.ToDictionary(sql, new
            {
                Empresa,
                Servico
            }, dbTransaction);
        }

        public IDictionary<string, object> DictionaryConAtendimentoOrc(int empresa, int revenda, int cliente, long contato, DbTransaction conexao = null)
        {
            // Returns the open attendance (ORIGEM 'O', SITUACAO 0) for the given contact and
            // customer together with customer name and seller data; the inner joins drop it if the
            // contact, customer or seller row is missing.
            string sql = @"select ATENDE.CONTATO, CONTATO.DTA_CONTATO, CONTATO.CLIENTE, CLIENTE.NOME,
                          ATENDE.PLACA, ATENDE.COD_FROTA, ATENDE.VENDEDOR, ATENDE.OBS_OUTROS,
                          VENDE.NOME NOME_VENDEDOR, ATENDE.CHASSI, ATENDE.MODELO,
                          ATENDE.ANO_FABRICACAO, ATENDE.ANO_MODELO, ATENDE.NRO_VIRADA,
                          ATENDE.KILOMETRAGEM, ATENDE.VAL_FRANQUIA, ATENDE.DEPARTAMENTO,
                         VENDE.USUARIO, ATENDE.CLIENTE_FATURAMENTO, ATENDE.TIPO_TRANSACAO_EXT,
                          ATENDE.TIPO_TRANSACAO_INT, ATENDE.TIPO_TRANSACAO_GAR, ATENDE.DTA_ENTREGA, 
                          ATENDE.DEPARTAMENTO_FRANQUIA_PECAS, ATENDE.DEPARTAMENTO_FRANQUIA_OFICINA, 
                          ATENDE.OS_ORIGEM, ATENDE.SERVICO_ORIGEM, ATENDE.OS_RETRABALHO
                     from OFI_ATENDIMENTO Atende, CAC_CONTATO Contato,
                          FAT_CLIENTE Cliente, FAT_VENDEDOR Vende
                    where ATENDE.ORIGEM = 'O' AND
                          ATENDE.SITUACAO = 0 AND
                          CONTATO.EMPRESA = ATENDE.EMPRESA AND
                          CONTATO.REVENDA = ATENDE.REVENDA AND
                          CONTATO.CONTATO = ATENDE.CONTATO AND
                          CLIENTE.CLIENTE = CONTATO.CLIENTE AND
                          VENDE.EMPRESA = ATENDE.EMPRESA AND
                          VENDE.REVENDA = ATENDE.REVENDA AND
                          VENDE.VENDEDOR = ATENDE.VENDEDOR and CONTATO.CLIENTE = :cliente and ATENDE.CONTATO = :contato and ATENDE.EMPRESA = :empresa and ATENDE.REVENDA = :revenda";
            return this.DbContext.ToDictionary(sql, new
            {
                empresa,
                revenda,
                cliente,
                contato
            }, conexao);
        }

        /// <summary>
        /// Runs only while GeraNFVeiculoOS is "O"; after one full pass it sets the field to "S", so
        /// later calls on the same instance return at once.
        /// </summary>
        public void VerificaGeraNFVei(int cliente, ref DbTransaction conexao, string PerguntaVerificaGeralNFVei = null)
        {
            if (GeraNFVeiculoOS != "O")
                return;
            string selectIE = "select FPJ.INSCRICAO_ESTADUAL from FAT_CLIENTE FCL, FAT_PESSOA_JURIDICA FPJ  "
                + " where FCL.CLIENTE = FPJ.CLIENTE and FCL.FISJUR = 'J' and FCL.CLIENTE = :cliente ";
            string ie = this.DbContext.ExecuteScalar<string>(selectIE, new
            {
                cliente
            }, conexao);
            // Continues only for a legal-person customer with a state registration that is filled
            // in and is not "ISENTO"; natural persons, exempt and blank registrations leave the
            // flags unchanged.
            if (!(ie != "ISENTO" && !string.IsNullOrEmpty(ie)))
                return;
            // First call, no answer yet: the transaction is rolled back before throwing so nothing
            // stays pending while the user is asked, and the exception (code 208) carries a yes/no
            // dialog whose key matches this parameter's name for the repeated call.
            if (PerguntaVerificaGeralNFVei == null)
            {
                conexao?.Rollback();
                BeltaroDialogConfirmationModel dialogConfirmacaoModel = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Cliente pessoa jurídica com Inscrição Estadual. Existe Nota Fiscal de Entrada do Veículo já emitida?", null, null, null, null, null, "PerguntaVerificaGeralNFVei");
                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialogConfirmacaoModel);
            }
            // Answer "S" (an entry note already exists) turns free description typing off; any
            // other answer turns it on.
            DigitaDesLivre = !(PerguntaVerificaGeralNFVei == "S");
            GeraNFVeiculoOS = "S";
        }

        public bool VerificaKm(int empresa, int revenda, long contato, string Kilometragem, string nroVirada, string chassi, DbTransaction conexao = null)
        {
            var param = moduloOfiParametro.OfiParametroDictionary(empresa, revenda, conexao);
            // When HORAS_TRABALHADA_DIA is positive and no kilometre value was typed, an estimate
            // from BuscaKMCalculada is used instead.
            if (Convert.ToInt32(param["HORAS_TRABALHADA_DIA"]?.ToString()) > 0 && string.IsNullOrEmpty(Kilometragem))
                Kilometragem = BuscaKMCalculada(empresa, revenda, chassi, conexao);
            // An empty value, typed or estimated, is accepted without validation; otherwise
            // KmValida decides using the trimmed kilometre and the rollover count.
            return (string.IsNullOrEmpty(Kilometragem) || funcoesGeraisOficina.KmValida(empresa, revenda, chassi, StringExtensionMethods.ToInt(Kilometragem.Trim()), StringExtensionMethods.ToInt(nroVirada), conexao));
        }

        public string BuscaKMCalculada(int empresa, int revenda, string chassi, DbTransaction conexao = null)
        {
            string KilometragemCalculada = "";
            int Kilometragem = 0;
            var param = moduloOfiParametro.OfiParametroDictionary(empresa, revenda, conexao);
            // The OLE Automation base date serves as "no date known"; a kilometre estimate is
            // produced only when a later date is found.
            DateTime Datavenda = DateTime.FromOADate(0);

            // Takes the highest kilometre and latest emission date over all this chassis' orders
            // that are not in situation 7; the maxima are taken per column, so they may come from
            // different orders.
            string sqlMaxKmOS = @"Select max(OS.NRO_VIRADA) NRO_VIRADA,       
                                    max(OS.KILOMETRAGEM) KILOMETRAGEM,       
                                    max(OS.NRO_OS) NRO_OS,      
                                    max(OS.DTA_EMISSAO) DTA_EMISSAO,       
                                    max(OS.SERVICO_EXTERNO) SERVICO_EXTERNO,       
	                                max(OS.SERVICO_INTERNO) SERVICO_INTERNO,    
                                    max(OS.SERVICO_GARANTIA) SERVICO_GARANTIA,      
                                    max(OS.SERVICO_REVISAO) SERVICO_REVISAO  
                        from OFI_ATENDIMENTO ATENDE,OFI_ORDEM_SERVICO OS 
                                where ATENDE.EMPRESA = :empresa and ATENDE.REVENDA = :revenda    and ATENDE.CHASSI = :chassi
          and OS.EMPRESA = ATENDE.EMPRESA   and OS.REVENDA = ATENDE.REVENDA    and OS.CONTATO = ATENDE.CONTATO    and OS.SITUACAO_OS <> 7";
            IDictionary<string, object> KmOS = this.DbContext.ToDictionary(sqlMaxKmOS, new
            {
                empresa,
                revenda,
                chassi
            }, conexao);

            if (KmOS != null)
            {
                Kilometragem = Convert.ToInt32(KmOS["KILOMETRAGEM"]?.ToString());
                Datavenda = string.IsNullOrEmpty(KmOS["DTA_EMISSAO"]?.ToString()) ? Datavenda : Convert.ToDateTime(KmOS["DTA_EMISSAO"]?.ToString());
            }
            // With no previous kilometre, the vehicle's sale date from its follow-up record
            // becomes the starting point, counting from zero kilometres.
            if (Kilometragem == 0)
            {
                IDictionary<string, object> FichaSeguimento = moduloOfiFichaSeguimento.DictionaryOfiFichaSeguimento(chassi, conexao);
                Datavenda = string.IsNullOrEmpty(FichaSeguimento?["DTA_VENDA"]?.ToString()) ? Datavenda : Convert.ToDateTime(FichaSeguimento["DTA_VENDA"]?.ToString());
            }
            // Adds elapsed days times the daily parameter: last order at 20000 km, 10 days ago,
            // factor 50 gives 20500; TotalDays is fractional, so the text may carry decimals.
            if (Datavenda > DateTime.FromOADate(0))
                KilometragemCalculada = string.Format("{0}", Kilometragem + (DateTime.UtcNow - Datavenda).TotalDays * (Convert.ToInt32(param["HORAS_TRABALHADA_DIA"]?.ToString())));
            return KilometragemCalculada;
        }

        /// <summary>
        /// The same check with no order numbers filled in: only an open request of that type counts.
        /// </summary>
        public bool ExisteTipoServico(int empresa, int revenda, long contato, string tipo, DbTransaction conexao = null)
        {
            return ExisteTipoServico(empresa, revenda, contato, tipo, null, null, null, null, conexao);
        }

        public bool ExisteTipoServico(int empresa, int revenda, long contato, string tipo, string nroOSExt, string nroOSInt, string nroOSGar, string nroOSRev, DbTransaction conexao = null)
        {
            bool result = false;
            // Any request of this type on the contact whose SITUACAO is not 8 counts as an
            // existing service type.
            string sqlSolicitacao = @"select * from OFI_SOLICITACAO where EMPRESA = :empresa and REVENDA = :revenda and SITUACAO <> 8 and CONTATO = :contato and TIPO_SERVICO_OS = :tipo ";
            if (this.DbContext.ToDictionary(sqlSolicitacao, new
            {
                empresa,
                revenda,
                contato,
                tipo
            }, conexao) != null)
            {
                return true;
            }
            else if (tipo == "E" && !string.IsNullOrEmpty(nroOSExt))
            {
                return true;
            }
            else if (tipo == "I" && !string.IsNullOrEmpty(nroOSInt))
            {
                return true;
            }
            else if (tipo == "G" && !string.IsNullOrEmpty(nroOSGar))
            {
                return true;
            }
            else if (tipo == "R" && !string.IsNullOrEmpty(nroOSRev))
            {
                return true;
            }
            return result;
        }

        public void EnviaAlteracaoAgendamentoRenault(int empresa, int revenda, long contato)
        {
            string sql = @"select OA.EMPRESA, OA.REVENDA, OA.CONTATO,      
                     FV.CODIGO_AGENDA_ONLINE, OA.DTA_AGENDAMENTO, 
                     OA.AGENDA_ONLINE_LEAD_ID                                     
               from OFI_ATENDIMENTO OA                                           
               inner join FAT_VENDEDOR FV on (FV.EMPRESA = OA.EMPRESA            
                                          and FV.REVENDA = OA.REVENDA            
                                          and FV.VENDEDOR = OA.VENDEDOR_AGENDADO)
             where OA.EMPRESA = :empresa
                and OA.REVENDA = :revenda
                and OA.CONTATO = :contato ";
            IDictionary<string, object> dsSolicitacoes = this.DbContext.ToDictionary(sql, new { empresa, revenda, contato });
        }

        public void VerificaKmPacoteRenault(int empresa, int revenda, int cliente, long contato, string Kilometragem, DbTransaction conexao = null)
        {
            IDictionary<string, object> dsAtendimento = this.DictionaryConAtendimentoOrc(empresa, revenda, cliente, contato, conexao);
            if (dsAtendimento == null)
                return;
            string sqlPacote = @"select distinct PKDO.DESCRICAO_OS 
                          from OFI_PECA_SOLICITADA OPS                                 
                                  inner join PEC_KIT PK on (PK.EMPRESA = OPS.EMPRESA            
                                                        and PK.KIT = OPS.KIT                    
                                                        and PK.TIPO_REGISTRO is not null)       
                                  inner join PEC_KIT_DESC_OS PKDO on (PKDO.EMPRESA = PK.EMPRESA 
                                                                  and PKDO.KIT = PK.KIT)  
                                 where OPS.EMPRESA = :empresa
                                   and OPS.REVENDA = :revenda
                                   and OPS.CONTATO = :contatoAtendimentoOrc";

            string descricaoPacote = this.DbContext.ExecuteScalar<string>(sqlPacote, new { empresa, revenda, contatoAtendimentoOrc = dsAtendimento["CONTATO"]?.ToString().ToInt() }, conexao);
            if (!string.IsNullOrEmpty(descricaoPacote))
            {
                // Com o pacote na O.S., obriga a KM estar contida na faixa de +/- 5000 Km do Pacote
                if (Kilometragem.ToInt() < descricaoPacote.ToInt() - 4999 || Kilometragem.ToInt() > descricaoPacote.ToInt() + 5000)
                {
                    throw new BeltaroException($"KM informada não corresponde ao KM [{descricaoPacote.ToInt()}] do pacote informado.", detailedMessage: "");
                }
            }
        }

        public bool LiberaNumeracaoOS(int empresa, int revenda, long contato, int opcao, string nroOSExt, string nroOSInt, string nroOSGar, string nroOSRev, ref string MensagemCLiente, DbTransaction conexao = null)
        {
            int NumeroOS = 0, NumeroOSDiminui = 0;
            bool result = true;
            // The brand code of the store decides which parameter table, if any, overrides
            // PrimeiroDigitoOS before the number is reduced below.
            GerRevendaModulo moduloGerRevenda = new GerRevendaModulo(empresa, revenda);

            // Ford and Teltara stores keep the leading digit of order numbers in their own
            // parameter tables; for other brands the current PrimeiroDigitoOS field is kept.
            if (moduloGerRevenda.Marca == "FORD")
            {
                string sqlPrimeiroDigitoOS = "select PRIMEIRO_DIGITO_OS from FOR_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda";
                string dsDigitoOSFORD = this.DbContext.ExecuteScalar<string>(sqlPrimeiroDigitoOS, new { empresa, revenda }, conexao);
                if (!string.IsNullOrEmpty(dsDigitoOSFORD))
                    PrimeiroDigitoOS = Convert.ToInt32(dsDigitoOSFORD);
            }
            if (moduloGerRevenda.Marca == "VW")
            {
                string sqlPrimeiroDigitoOS = "select PRIMEIRO_DIGITO_OS from VWB_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda";
                string dsDigitoOSVW = this.DbContext.ExecuteScalar<string>(sqlPrimeiroDigitoOS, new { empresa, revenda }, conexao);
                if (!string.IsNullOrEmpty(dsDigitoOSVW))
                    PrimeiroDigitoOS = Convert.ToInt32(dsDigitoOSVW);
            }

            string sqlNroOS = @"Select PROXIMO_NUMERO from GER_NUMERADOR
                    where EMPRESA = :empresa
                      and REVENDA = :revenda
                      and TABELA  = 'OFI_ORDEM_SERVICO' ";

            // NumeroOS is the next free number from the numerator; it stays 0 if the row or value
            // is missing.
            string dsNroOSProximo = this.DbContext.ExecuteScalar<string>(sqlNroOS, new { empresa, revenda }, conexao);
            if (!string.IsNullOrEmpty(dsNroOSProximo))
                NumeroOS = Convert.ToInt32(dsNroOSProximo);

            // Option 2 adds one for each service type the contact will need, projecting the
            // highest number this opening would consume.
            if (opcao == 2)
            {
                if (ExisteTipoServico(empresa, revenda, contato, "E", nroOSExt, nroOSInt, nroOSGar, nroOSRev, conexao))
                    NumeroOS++;
                if (ExisteTipoServico(empresa, revenda, contato, "I", nroOSExt, nroOSInt, nroOSGar, nroOSRev, conexao))
                    NumeroOS++;
                if (ExisteTipoServico(empresa, revenda, contato, "G", nroOSExt, nroOSInt, nroOSGar, nroOSRev, conexao))
                    NumeroOS++;
                if (ExisteTipoServico(empresa, revenda, contato, "R", nroOSExt, nroOSInt, nroOSGar, nroOSRev, conexao))
                    NumeroOS++;
            }
            // Example with digit 1: next number 199985 plus two types gives 199987, reduced to
            // 99987, which adds the warning but still returns true; 199995 reduces to 99995 and
            // returns false.
            NumeroOSDiminui = DiminueNumeroOS(NumeroOS);
            if (NumeroOSDiminui > 99889 && NumeroOSDiminui < 99990)
                MensagemCLiente = MensagemCLiente + " \n Numeração de O.S está chegando ao final. Acesse os parâmetros do Fabrica{0} e incremente o primeiro dígito do número de O.S.";
            // A reduced value of exactly 99990 gets neither the warning nor the refusal.
            if (NumeroOSDiminui > 99990)
                return false;
            return result;
        }

        /// <summary>
        /// Removes the leading digit block: with PrimeiroDigitoOS 3, 312345 becomes 12345; digit 0
        /// returns the number unchanged and a digit outside 0 to 9 returns 0.
        /// </summary>
        public int DiminueNumeroOS(int NumeroOS)
        {
            switch (this.PrimeiroDigitoOS)
            {
                case 0:
                    return NumeroOS;
                case 1:
                    return NumeroOS - 100000;
                case 2:
                    return NumeroOS - 200000;
                case 3:
                    return NumeroOS - 300000;
                case 4:
                    return NumeroOS - 400000;
                case 5:
                    return NumeroOS - 500000;
                case 6:
                    return NumeroOS - 600000;
                case 7:
                    return NumeroOS - 700000;
                case 8:
                    return NumeroOS - 800000;
                case 9:
                    return NumeroOS - 900000;
            }
            return 0;
        }

        public bool VerificaFamilia(int empresa, string chassi, DbTransaction conexao = null)
        {
            // A null or blank chassis is never a heavy vehicle.
            if (!string.IsNullOrEmpty(chassi?.Trim()))
            {
                // Busca Família do Chassi  
                string sqlFamilia = @"select VF.TIPO_FAMILIA from VEI_MODELO VM, VEI_FAMILIA VF,OFI_FICHA_SEGUIMENTO FIC where VM.EMPRESA = VF.EMPRESA 
                        and VM.FAMILIA = VF.FAMILIA 
                        and VM.EMPRESA = :empresa
                        and VM.MODELO = FIC.MODELO
                        and FIC.CHASSI = :chassi ";
                // Veículo de Carga Pesada
                if (this.DbContext.ExecuteScalar<string>(sqlFamilia, new { empresa, chassi }, conexao) == "C")
                {
                    return true;
                }
            }

            return false;
        }
    }
}
