/*
 * Sends one workshop appointment, identified by empresa, revenda and contato, to an external
 * scheduling service through moduloSOBVW, either as a new appointment or as a change to one it
 * already holds. It reads the appointment, customer, consultant, vehicle and access data in one
 * query, and the requested services with their summed prices in a second. From these it builds a
 * single-record CriarAlterarAgendamentoModel, with AddServicos growing its service array one item
 * at a time. The reply is XML with a JSON payload. On success the returned appointment id is
 * written back to OFI_ATENDIMENTO, so later calls take the alter path. Skips, failures and
 * exceptions are logged through GravaLogSob.
 */
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace MelveLin.Oficina.Modulo
{
    public partial class FuncoesGeraisOficinaModulo : BaseModulo
    {
        /// <summary>
        /// Returns "" when the appointment is sent, skipped or absent, and text built from the
        /// service's status and message or from an exception otherwise. Callers therefore cannot
        /// tell a skip from a success by the return value. metodo "I" forces creation, and "A"
        /// alters when an id is already stored. The optional transaction is passed only to the two
        /// reads.
        /// </summary>
        public string EnviaAgendamentoSOB(int empresa, int revenda, long contato, int usuarioLogado, int statusAgendamento, string metodo, IDbTransaction transaction = null)
        {
            // erro is the return value. responseST stays empty when neither send branch below
            // runs, and parsing an empty string then throws into the catch block.
            string erro = "";
            var sql = "";
            string responseST = "";

            try
            {
                // This value is not run as SQL. It is interpolated as the table name of the VP
                // join in the next statement, which supplies the DN number, the service
                // credentials and the consumer key and secret.
                sql = "VWB_PARAMETRO";

                // One row per appointment. TIPO_AGENDAMENTO is 2 when the contact's ATIVO_PASSIVO
                // is 'P' and 1 otherwise. The work email is preferred over the home email, a
                // person's CPF over a company's CGC, and ACEITA_CONTATADO defaults to 'N'. The
                // left joins keep the row even when there is no service order, person record or
                // vehicle file.
                sql = $@"select case when CC.ATIVO_PASSIVO = 'P' then 2 
                             else 1 
                             end TIPO_AGENDAMENTO, 
                             OA.AGENDAMENTO_OSS_GM, 
                             OOS.OS_RETRABALHO, 
                             3 as ORIGEM, 
                             18 as SUBORIGEM, 
                             VP.NUMERO_DN, 
                             VP.USERNAME_SOB, 
                             VP.PASS_SOB,
                             VP.CONSUMER_KEY, 
                             VP.CONSUMER_SECRET, 
                             (select GU.NOME 
                               from GER_USUARIO GU 
                               where GU.USUARIO = CC.USUARIO_ABRIU) as USUARIO_CRIACAO, 
                             CC.DTA_CONTATO, 
                             (select FV.CPF 
                               from FAT_VENDEDOR FV 
                              where FV.EMPRESA = OA.EMPRESA 
                                and FV.REVENDA = OA.REVENDA 
                                and FV.VENDEDOR = OA.VENDEDOR_AGENDADO) as CPF_CONSULTOR, 
                             OA.DTA_AGENDAMENTO, 
                             OA.DTA_TERMINO, 
                             coalesce(cast(FPF.CPF as varchar(14)), FPJ.CGC) CPFCNPJ, 
                             FC.NOME as NOME_CLIENTE, 
                             coalesce(FC.E_MAIL_TRABALHO, FC.E_MAIL_CASA) as EMAIL_CLIENTE, 
                             coalesce(FC.ACEITA_CONTATADO,'N') as ACEITA_CONTATADO, 
                             FC.DDD_CELULAR, 
                             FC.CELULAR, 
                             FC.DDD_TELEFONE, 
                             FC.TELEFONE, 
                             FPF.DDD_COMERCIAL, 
                             FPF.TELEFONE_COMERCIAL, 
                             OA.CHASSI, 
                             (select MARCA
                               from GER_REVENDA GR  
                              where GR.EMPRESA = OA.EMPRESA 
                                and GR.REVENDA = OA.REVENDA) as MARCA, 
                             VM.MODELO, 
                             VM.DES_MODELO, 
                             OFS.ANO_MODELO, 
                             (select VC.DES_COR 
                               from VEI_COR VC 
                              where VC.EMPRESA = OFS.EMPRESA 
                                and VC.COR = OFS.COR) as COR_VEICULO, 
                             OFS.MOTOR,
                             OFS.MOTORIZACAO, 
                             OFS.DTA_PRIMEIRA_VENDA, 
                             OFS.PLACA, 
                             OFS.DTA_VENDA, 
                             OFS.TIPO_TRANSMISSAO 
                       from OFI_ATENDIMENTO OA
                       inner join {sql} VP on (VP.EMPRESA = OA.EMPRESA 
                                                      and VP.REVENDA = OA.REVENDA ) 
                       left join OFI_ORDEM_SERVICO OOS on (OOS.EMPRESA = OA.EMPRESA 
                                                       and OOS.REVENDA = OA.REVENDA 
                                                       and OOS.CONTATO = OA.CONTATO)  
                       inner join CAC_CONTATO CC on (CC.EMPRESA = OA.EMPRESA 
                                                 and CC.REVENDA = OA.REVENDA 
                                                 and CC.CONTATO = OA.CONTATO) 
                       inner join (select CLIENTE, NOME, E_MAIL_TRABALHO, E_MAIL_CASA, 
                                          ACEITA_CONTATADO, DDD_CELULAR, CELULAR, DDD_TELEFONE, 
                                          TELEFONE 
                                  from FAT_CLIENTE) FC on (FC.CLIENTE = CC.CLIENTE) 
                       left join FAT_PESSOA_FISICA FPF on (FPF.CLIENTE = CC.CLIENTE) 
                       left join FAT_PESSOA_JURIDICA FPJ on (FPJ.CLIENTE = CC.CLIENTE) 
                       left join OFI_FICHA_SEGUIMENTO OFS on (OFS.CHASSI = OA.CHASSI) 
                       left join VEI_MODELO VM on (VM.EMPRESA = OFS.EMPRESA 
                                                and VM.MODELO = OFS.MODELO) 
                       where OA.EMPRESA = :empresa
                        and OA.REVENDA = :revenda
                        and OA.CONTATO = :contato";

                // When the query returns nothing, the null check below skips all the work and the
                // method returns "".
                var agendamento = DbContext.ToDictionary(sql, new { empresa, revenda, contato }, transaction);

                if (agendamento != null)
                {

                    // When status 5 has no stored appointment id, the service has nothing to act
                    // on, so the method returns quietly without logging.
                    if (statusAgendamento == 5 && string.IsNullOrEmpty(agendamento?["AGENDAMENTO_OSS_GM"]?.ToString()))
                        return "";

                    // The consultant's CPF is required by the payload. A missing one is logged and
                    // treated as a skip, not returned as an error.
                    if (string.IsNullOrEmpty(agendamento?["CPF_CONSULTOR"]?.ToString()))
                    {
                        GravaLogSob($"EnviaAgendamento - Contato: {contato} não será enviado. Motivo: CPF do consultor não cadastrado.", empresa, revenda);
                        return "";
                    }

                    // A null column makes its lifted comparison false, so the contact is rejected
                    // only when all three numbers are present and too short. An 8-digit landline
                    // passes this check but is not added below, where 9 digits are required.
                    if (agendamento?["CELULAR"]?.ToString().Length < 9 &&
                        agendamento?["TELEFONE"]?.ToString().Length < 8 &&
                        agendamento?["TELEFONE_COMERCIAL"]?.ToString().Length < 8)
                    {
                        erro = "";
                        GravaLogSob($@"EnviaAgendamento - Contato: {contato} não será enviado. Motivo: para a integração com o SOB da VW é 
                                        obrigatório o preenchimento de ao menos um telefone no cadastro do cliente!", empresa, revenda);
                        return erro;
                    }


                    // The credentials are serialized separately from the payload and sent
                    // alongside it. DN is the numeric value padded to four digits, so if ToFloat
                    // yields 42 the result is "0042".
                    var acesso = new DadosAcessoModel
                    {
                        Usuario = agendamento["USERNAME_SOB"]?.ToString(),
                        Senha = agendamento["PASS_SOB"]?.ToString(),
                        ConsumerKey = agendamento["CONSUMER_KEY"]?.ToString(),
                        ConsumerSecret = agendamento["CONSUMER_SECRET"]?.ToString(),
                        DN = string.Format("{0:0000}", agendamento?["NUMERO_DN"]?.ToString().ToFloat()),
                    };

                    var operacao = new CriarAlterarAgendamentoModel();

                    // The request always carries exactly one record, the current appointment.
                    operacao.Registros = new RegistroModel[1];
                    operacao.Registros[0] = new RegistroModel();
                    operacao.Registros[0].Origem_Id = 3;
                    operacao.Registros[0].Sub_Origem_Id = 18;
                    // Same formatting as the access DN above, so both carry the same four-digit
                    // value.
                    operacao.Registros[0].DN = string.Format("{0:0000}", agendamento?["NUMERO_DN"]?.ToString().ToFloat());

                    operacao.Registros[0].CpfCnpj = agendamento?["CPFCNPJ"]?.ToString();
                    operacao.Registros[0].Nome = agendamento?["NOME_CLIENTE"]?.ToString();
                    operacao.Registros[0].Email = agendamento?["EMAIL_CLIENTE"]?.ToString();

                    // Each phone is added only when it has at least 9 characters. Tipo_Tel is 1
                    // for mobile, 2 for commercial and 3 for the home phone, and they are added in
                    // that order. The DDD and number are converted with ToLong.
                    if (!String.IsNullOrEmpty(agendamento?["CELULAR"]?.ToString()) &&
                        agendamento?["CELULAR"]?.ToString().Length >= 9)
                    {
                        TelefoneModel telefone = new TelefoneModel();

                        telefone.DDD = agendamento["DDD_CELULAR"].ToString().ToLong();
                        telefone.Telefone = agendamento["CELULAR"].ToString().ToLong();

                        telefone.Tipo_Tel = 1;

                        operacao.Registros[0].Telefones = AddTelefone(operacao.Registros[0].Telefones, telefone);
                    }

                    // The commercial phone and its DDD come from the individual-person table, so a
                    // company customer has none here.
                    if (!String.IsNullOrEmpty(agendamento?["TELEFONE_COMERCIAL"]?.ToString()) &&
                        agendamento?["TELEFONE_COMERCIAL"]?.ToString().Length >= 9)
                    {
                        TelefoneModel telefone = new TelefoneModel();

                        telefone.DDD = agendamento["DDD_COMERCIAL"].ToString().ToLong();
                        telefone.Telefone = agendamento["TELEFONE_COMERCIAL"].ToString().ToLong();

                        telefone.Tipo_Tel = 2;

                        operacao.Registros[0].Telefones = AddTelefone(operacao.Registros[0].Telefones, telefone);
                    }

                    if (!String.IsNullOrEmpty(agendamento?["TELEFONE"]?.ToString()) &&
                        agendamento?["TELEFONE"]?.ToString().Length >= 9)
                    {
                        TelefoneModel telefone = new TelefoneModel();

                        telefone.DDD = agendamento["DDD_TELEFONE"].ToString().ToLong();
                        telefone.Telefone = agendamento["TELEFONE"].ToString().ToLong();

                        telefone.Tipo_Tel = 3;

                        operacao.Registros[0].Telefones = AddTelefone(operacao.Registros[0].Telefones, telefone);
                    }

                    operacao.Registros[0].Preferencia_Contato = 0;
                    // The SQL has already replaced a null with 'N', so this is 'S' or 'N' as
                    // stored, or 'N'.
                    operacao.Registros[0].AutorizaDados = agendamento?["ACEITA_CONTATADO"]?.ToString();

                    operacao.Registros[0].Agendamento = new AgendamentoModel();
                    // When no id is stored yet, the default 0 passed to StrToIntDef is used, which
                    // is the create case.
                    operacao.Registros[0].Agendamento.IdAgendamento = CNPUtils.StrToIntDef(agendamento?["AGENDAMENTO_OSS_GM"]?.ToString(), 0);
                    operacao.Registros[0].Agendamento.TipoAgendamento = agendamento?["TIPO_AGENDAMENTO"]?.ToString();
                    // A service order that is absent or has no rework flag is sent as "N".
                    if (!String.IsNullOrEmpty(agendamento?["OS_RETRABALHO"]?.ToString()))
                    {
                        operacao.Registros[0].Agendamento.ReparoRepetitivo = agendamento?["OS_RETRABALHO"]?.ToString();
                    }
                    else
                    {
                        operacao.Registros[0].Agendamento.ReparoRepetitivo = "N";
                    }
                    // The CPF is padded to eleven digits, so a value whose ToFloat is 1234567890
                    // is sent as "01234567890".
                    operacao.Registros[0].Agendamento.CpfConsultor = string.Format("{0:00000000000}", agendamento?["CPF_CONSULTOR"]?.ToString().ToFloat());
                    operacao.Registros[0].Agendamento.IdStatus = statusAgendamento;
                    // The dates are sent as day-first text through ToDateTime, and the creation
                    // date uses the contact's date.
                    operacao.Registros[0].Agendamento.DataAgendamentoInicio = agendamento?["DTA_AGENDAMENTO"]?.ToString().ToDateTime().ToString("dd/MM/yyyy hh:mm:ss");
                    operacao.Registros[0].Agendamento.DataAgendamentoFim = agendamento?["DTA_TERMINO"]?.ToString().ToDateTime().ToString("dd/MM/yyyy hh:mm:ss");
                    // The duration is end minus start in whole minutes: 08:00 to 09:30 gives 90.
                    // Here the columns are indexed without null checks, so a missing date throws
                    // and ends in the catch block.
                    operacao.Registros[0].Agendamento.MinutosExecucao = Convert.ToInt64(agendamento["DTA_TERMINO"].ToString().ToDateTime().Subtract(agendamento["DTA_AGENDAMENTO"].ToString().ToDateTime()).TotalMinutes);
                    operacao.Registros[0].Agendamento.UsuarioCriacao = agendamento?["USUARIO_CRIACAO"]?.ToString();
                    operacao.Registros[0].Agendamento.DtCriacao = agendamento?["DTA_CONTATO"]?.ToString().ToDateTime().ToString("dd/MM/yyyy hh:mm:ss");

                    // Any status other than 1, or an alteration of an already sent appointment, is
                    // treated as a change. It records the logged-in user's name, falling back to
                    // the creator when the lookup is empty.
                    if (statusAgendamento != 1 ||
                        (metodo == "A" && !String.IsNullOrEmpty(agendamento?["AGENDAMENTO_OSS_GM"]?.ToString())))
                    {
                        var usuario = DbContext.ExecuteScalar<string>("select NOME from GER_USUARIO where USUARIO = :usuarioLogado ", new { usuarioLogado });

                        if (string.IsNullOrEmpty(usuario))
                            operacao.Registros[0].Agendamento.UsuarioAlteracao = agendamento?["USUARIO_CRIACAO"]?.ToString();
                        else
                            operacao.Registros[0].Agendamento.UsuarioAlteracao = usuario;

                        // For changes, the creation date sent is replaced with the current time.
                        operacao.Registros[0].Agendamento.DtCriacao = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss");
                    }

                    operacao.Registros[0].Agendamento.Veiculo = new VeiculoVWModel();

                    // Without a chassis, every vehicle field set here is an empty string, not
                    // null.
                    if (string.IsNullOrEmpty(agendamento?["CHASSI"]?.ToString()))
                    {
                        operacao.Registros[0].Agendamento.Veiculo.Chassi = "";
                        operacao.Registros[0].Agendamento.Veiculo.Marca = "";
                        operacao.Registros[0].Agendamento.Veiculo.Modelo = "";
                        operacao.Registros[0].Agendamento.Veiculo.DescricaoModelo = "";
                        operacao.Registros[0].Agendamento.Veiculo.AnoModelo = "";
                        operacao.Registros[0].Agendamento.Veiculo.CorExterna = "";
                        operacao.Registros[0].Agendamento.Veiculo.CorInterna = "";
                        operacao.Registros[0].Agendamento.Veiculo.CodigoDoMotor = "";
                        operacao.Registros[0].Agendamento.Veiculo.NrMotor = "";
                        operacao.Registros[0].Agendamento.Veiculo.TipoDeTransmissao = "";
                        operacao.Registros[0].Agendamento.Veiculo.DataEmplacamento = "";
                        operacao.Registros[0].Agendamento.Veiculo.Placa = "";
                        operacao.Registros[0].Agendamento.Veiculo.DataDaVenda = "";
                    }
                    else
                    {
                        operacao.Registros[0].Agendamento.Veiculo.Chassi = agendamento?["CHASSI"]?.ToString();
                        // Any brand other than "VALVIVIA", including null, is sent as "V".
                        operacao.Registros[0].Agendamento.Veiculo.Marca = agendamento?["MARCA"]?.ToString() == "VALVIVIA" ? "A" : "V";
                        operacao.Registros[0].Agendamento.Veiculo.Modelo = agendamento?["MODELO"]?.ToString();
                        operacao.Registros[0].Agendamento.Veiculo.DescricaoModelo = agendamento?["DES_MODELO"]?.ToString();
                        operacao.Registros[0].Agendamento.Veiculo.AnoModelo = agendamento?["ANO_MODELO"]?.ToString();
                        operacao.Registros[0].Agendamento.Veiculo.CorExterna = agendamento?["COR_VEICULO"]?.ToString();
                        operacao.Registros[0].Agendamento.Veiculo.CodigoDoMotor = agendamento?["MOTOR"]?.ToString();
                        operacao.Registros[0].Agendamento.Veiculo.NrMotor = agendamento?["MOTORIZACAO"]?.ToString();
                        // The plate registration date is taken from the first-sale date. It and
                        // the sale date are set only when present; otherwise they are not
                        // assigned.
                        if (!string.IsNullOrEmpty(agendamento?["DTA_PRIMEIRA_VENDA"]?.ToString()))
                            operacao.Registros[0].Agendamento.Veiculo.DataEmplacamento = agendamento?["DTA_PRIMEIRA_VENDA"]?.ToString().ToDateTime().ToString("dd/MM/yyyy hh:mm:ss");
                        operacao.Registros[0].Agendamento.Veiculo.Placa = agendamento?["PLACA"]?.ToString();
                        if (!string.IsNullOrEmpty(agendamento?["DTA_VENDA"]?.ToString()))
                            operacao.Registros[0].Agendamento.Veiculo.DataDaVenda = agendamento?["DTA_VENDA"]?.ToString().ToDateTime().ToString("dd/MM/yyyy hh:mm:ss");
                    }

                    // Per request, the services and parts are each pre-summed as quantity times
                    // unit price and then summed again. Requests with situation 8 are excluded.
                    // Grouping by type, description and color-service id merges requests that
                    // share all three into one row with combined totals.
                    sql = @"select SOL.TIPO_SERVICO_OS, 
                                 SOL.DES_SOLICITACAO, 
                                 sum(OSS.TOTAL) as PRECO_SERVICOS, 
                                 sum(OPS.TOTAL) as PRECO_PECAS, 
                                 SOL.ID_VWB_COR_SERVICO 
                            from OFI_ATENDIMENTO OA 
                           inner join OFI_SOLICITACAO SOL on (SOL.EMPRESA = OA.EMPRESA 
                                                          and SOL.REVENDA = OA.REVENDA 
                                                          and SOL.CONTATO = OA.CONTATO)  
                           left join (select EMPRESA, REVENDA, CONTATO, NRO_SOLICITACAO, 
                                             sum(QUANTIDADE * VAL_UNITARIO) as TOTAL 
                                        from OFI_SERVICO_SOLICITADO 
                                       group by EMPRESA, REVENDA, CONTATO, NRO_SOLICITACAO) OSS on (OSS.EMPRESA = SOL.EMPRESA 
                                                                and OSS.REVENDA = SOL.REVENDA 
                                                                and OSS.CONTATO = SOL.CONTATO 
                                                                and OSS.NRO_SOLICITACAO = SOL.NRO_SOLICITACAO) 
                           left join (select EMPRESA, REVENDA, CONTATO, NRO_SOLICITACAO, 
                                             sum(QUANTIDADE * VAL_UNITARIO) as TOTAL 
                                        from OFI_PECA_SOLICITADA 
                                       group by EMPRESA, REVENDA, CONTATO, NRO_SOLICITACAO) OPS on (OPS.EMPRESA = SOL.EMPRESA 
                                                             and OPS.REVENDA = SOL.REVENDA 
                                                             and OPS.CONTATO = SOL.CONTATO 
                                                             and OPS.NRO_SOLICITACAO = SOL.NRO_SOLICITACAO) 
                           where OA.EMPRESA = :empresa
                             and OA.REVENDA = :revenda
                             and OA.CONTATO = :contato
                             and SOL.SITUACAO <> 8 
                           group by SOL.TIPO_SERVICO_OS, 
                                    SOL.DES_SOLICITACAO, 
                                    SOL.ID_VWB_COR_SERVICO ";

                    // With no rows, the payload goes out without any services.
                    var listagendamento = DbContext.ToListDictionary(sql, new { empresa, revenda, contato }, transaction);

                    if (listagendamento != null && listagendamento.Count > 0)
                    {
                        bool ok;

                        // Each remaining row becomes one ServicosModel, appended in query order.
                        foreach (var item in listagendamento)
                        {
                            // Revision component rows are skipped in both spellings. This must
                            // come before the classification, because these descriptions contain
                            // "REVISAO" and would otherwise count as revisions.
                            if (item?["DES_SOLICITACAO"]?.ToString() != "COMPONENTES DA REVISAO" &&
                                item?["DES_SOLICITACAO"]?.ToString() != "COMPONENTES DA REVISÃO")
                            {
                                ServicosModel servicos = new ServicosModel();

                                servicos.Preco = 0;

                                // The checks run in order, and the first match wins: revision by
                                // type "R", id 1 or text, then diagnostic, then recall, then
                                // others. A description containing both REVISAO and RECALL is
                                // therefore sent as a revision.
                                if (item?["TIPO_SERVICO_OS"]?.ToString() == "R" ||
                                    item?["ID_VWB_COR_SERVICO"]?.ToString().ToInt() == 1 ||
                                    item?["DES_SOLICITACAO"]?.ToString().IndexOf("REVISAO") > -1 ||
                                    item?["DES_SOLICITACAO"]?.ToString().IndexOf("REVISÃO") > -1)
                                {
                                    double PrecoPeca;
                                    ok = Double.TryParse(item?["PRECO_PECAS"]?.ToString(), out PrecoPeca);
                                    servicos.TipoServico = "1"; // REVISÃO DE MANUTENÇÃO
                                    // Only revisions add the parts total to the price. A revision
                                    // with 100 in services and 50 in parts is sent as 150, while a
                                    // diagnostic with 80 and 30 is sent as 80. A null or
                                    // unparsable total adds 0.
                                    servicos.Preco += ok ? PrecoPeca : 0;
                                    servicos.Descricao = "REVISAO";
                                }
                                else if (item?["DES_SOLICITACAO"]?.ToString().IndexOf("DIAGNOSTICO") > -1 ||
                                         item?["ID_VWB_COR_SERVICO"]?.ToString().ToInt() == 2)
                                {
                                    servicos.TipoServico = "2"; // DIAGNOSTICO
                                    servicos.Descricao = "DIAGNOSTICO";
                                }
                                else if (item?["DES_SOLICITACAO"]?.ToString().IndexOf("RECALL") > -1 ||
                                         item?["ID_VWB_COR_SERVICO"]?.ToString().ToInt() == 5)
                                {
                                    servicos.TipoServico = "3"; // recall
                                    servicos.Descricao = "RECALL";
                                }
                                else
                                {
                                    servicos.TipoServico = "4"; // demais
                                    servicos.Descricao = "OUTROS";
                                }

                                double PrecoServico;
                                ok = Double.TryParse(item["PRECO_SERVICOS"]?.ToString(), out PrecoServico);
                                servicos.Preco += ok ? PrecoServico : 0;
                                // When the description contains a hyphen, the text after its first
                                // occurrence is taken and trimmed. For "REVISAO - 10 MIL" the
                                // hyphen is at index 8, so position 9 is passed to CNPUtils.Copy.
                                // Otherwise the whole description is used.
                                if (item?["DES_SOLICITACAO"]?.ToString().IndexOf("-") > -1)
                                {
                                    servicos.Observacao = CNPUtils.Copy(item?["DES_SOLICITACAO"]?.ToString(), item["DES_SOLICITACAO"].ToString().IndexOf("-") + 1, item["DES_SOLICITACAO"].ToString().Length).Trim();
                                }
                                else
                                {
                                    servicos.Observacao = item?["DES_SOLICITACAO"]?.ToString();
                                }
                                operacao.Registros[0].Agendamento.Servicos = AddServicos(operacao.Registros[0].Agendamento.Servicos, servicos);
                            }
                        }
                    }

                    // Creation is used when metodo is "I" or nothing has been sent yet, even if
                    // metodo is "A". Only "A" with a stored id alters. Any other metodo with a
                    // stored id sends nothing.
                    if (metodo == "I" ||
                        string.IsNullOrEmpty(agendamento?["AGENDAMENTO_OSS_GM"]?.ToString()))
                    {
                        var ret = moduloSOBVW.IncluirAgendamento(JsonConvert.SerializeObject(operacao), JsonConvert.SerializeObject(acesso));

                        responseST = ret.Content;
                    }
                    else if (metodo == "A")
                    {
                        var ret = moduloSOBVW.AlterarAgendamento(JsonConvert.SerializeObject(operacao), JsonConvert.SerializeObject(acesso));

                        responseST = ret.Content;
                    }

                    // The reply body is parsed as XML, and the text of the first element whose
                    // local name is "return" is deserialized as JSON. An empty body or a missing
                    // element throws here and is handled by the catch block.
                    var retornoMetodo = JsonConvert.DeserializeObject<RespostaModel>(XDocument.Parse(responseST).Descendants().FirstOrDefault(x => x.Name.LocalName == "return")?.Value);

                    // Success is an accent-stripped exact "SUCCESS", or any status containing
                    // SUCCESS in any case.
                    if (RemoveAcentos(retornoMetodo.StatusMessage).ToUpper() == "SUCCESS" ||
                        retornoMetodo.StatusMessage.ToUpper().IndexOf("SUCCESS") > -1)
                    {
                        // The returned id is stored and the sent flag set to 'S', so the next call
                        // for this contact follows the alter path. A success without an id leaves
                        // the row unchanged and still returns "".
                        if (!String.IsNullOrEmpty(retornoMetodo.AgendamentoId))
                        {
                            DbContext.Execute(@"update OFI_ATENDIMENTO 
                                               set AGENDAMENTO_OSS_GM = :agendamentoOSSGM ,
                                               AGENDA_FORD_ENVIADA = 'S' 
                                           where EMPRESA = :empresa
                                             and REVENDA = :revenda
                                             and CONTATO = :contato ", new { agendamentoOSSGM = retornoMetodo?.AgendamentoId, empresa, revenda, contato });
                            erro = "";
                        }
                    }
                    else
                    {
                        // The caller receives the contact, status and message, while the log
                        // records the whole deserialized reply.
                        erro = $" Contato: {contato} - {retornoMetodo.StatusMessage} - {retornoMetodo.Message}";
                        GravaLogSob($"EnviaAgendamento - Contato: {contato} - {JsonConvert.SerializeObject(retornoMetodo)} ", empresa, revenda);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure along the way, including parsing and missing dates, ends here. The
                // message is appended to erro and logged, and the text is returned instead of
                // being rethrown.
                erro = erro + " - Exception: " + e.Message;
                GravaLogSob("EnviaAgendamento - Exception: " + e.Message, empresa, revenda);
            }

            return erro;
        }

        /// <summary>
        /// A null array is treated as empty. Each call allocates an array one longer, copies the
        /// existing items in order and puts valor last, so three calls yield a three-item array in
        /// call order.
        /// </summary>
        private ServicosModel[] AddServicos(ServicosModel[] servicos, ServicosModel valor)
        {
            if (servicos == null)
                servicos = new ServicosModel[] { };

            var newVetor = new ServicosModel[servicos.Length + 1];
            servicos.CopyTo(newVetor, 0);
            newVetor[servicos.Length] = valor;

            return newVetor;
        }
    }
}
