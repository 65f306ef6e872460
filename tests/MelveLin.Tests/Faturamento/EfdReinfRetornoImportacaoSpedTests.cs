/*
 * Drives EFD-Reinf and BELRORIX modules on recorded contexts and checks the SQL and parameters
 * they produce. Modulo<T> builds a module through ContextoGravado and points its private GravarLog
 * field at a FatEFDReinfLogs on the same context. RespostaDeProtocoloConhecido and
 * ContextoComProtocoloConhecido pair a tax authority reply with a registered
 * VerificaSeExisteRegistros answer saying the stored rows exist; the reply tests rely on both. The
 * other tests call helpers through reflection or read bound parameters back by property name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt9005;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt9005;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt9015;
using MelveLin.Faturamento.Models.Belrorix;
using MelveLin.Faturamento.Modulo.Belrorix;
using MelveLin.Faturamento.Modulo.EFDReinf;
using MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie1000.Evt9001;
using MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4020;
using MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt9015;
using Xunit;
using InfoPgtoPj = MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4020.InfoPgto;
using RetencoesPj = MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4020.Retencoes;

namespace MelveLin.Tests.Faturamento
{
    /// <summary>
    /// EFD-Reinf and BELRORIX: amounts, tax type of a payment, the tax authority's reply, the consolidated listing and the
    /// export-declaration import.
    /// </summary>
    public class EfdReinfRetornoImportacaoSpedTests
    {
        /// <summary>The module without its constructor, on the recorded context, with a logger that writes nothing.</summary>
        private static T Modulo<T>(ContextoGravado contexto) where T : MelveLin.Infra.Modulos.BaseModulo
        {
            var modulo = ContextoGravado.Modulo<T>(contexto.Contexto);
            var log = ContextoGravado.Modulo<FatEFDReinfLogs>(contexto.Contexto);
            // The field is looked up on typeof(T). GetField with NonPublic | Instance does not
            // return private fields declared in a base class, so T itself must declare GravarLog.
            typeof(T).GetField("GravarLog", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(modulo, log);
            return modulo;
        }

        [Fact]
        public void An_amount_with_thousands_dot_and_decimal_comma_is_read()
        {
            // The dot is treated as a thousands separator and dropped, and the comma becomes the
            // decimal point.
            Assert.Equal("1234.56", FatEfdReinfUtils.ValorPadrao("1.234,56"));
        }

        [Fact]
        public void A_payment_with_zero_ir_and_no_pcc_has_no_withheld_tax()
        {
            // ObterTipoDoTributo is private and static, so it is found with NonPublic | Static and
            // invoked with a null target.
            var obter = typeof(FatEfdReinfEvtPgtoCredPJModulo).GetMethod("ObterTipoDoTributo", BindingFlags.NonPublic | BindingFlags.Static);
            // A base of 1000,00 with IR 0 and no PCC values set is expected to map to SEM.
            var pagamento = new InfoPgtoPj { Retencoes = new RetencoesPj { VlrBaseIR = "1000,00", VlrIR = "0" } };

            Assert.Equal("SEM", obter.Invoke(null, new object[] { pagamento }));
        }

        /// <summary>A reply for a protocol already stored, with its event rows: the update path.</summary>
        private static FatEvtRetencoesFonteRequest RespostaDeProtocoloConhecido(string tpEv, string cdRetorno, InfoTotal infoTotal) =>
            new FatEvtRetencoesFonteRequest
            {
                NrInsc = "11222333",
                ProtocoloEnvio = "1.2.202405.0000001",
                RetornoEventos = new List<RetornoEvento>
                {
                    new RetornoEvento
                    {
                        // The reply's Id differs from the IdEv of its InfoRecEv. Only the fields
                        // shown are set, and everything else stays null.
                        Id = "ID1112223330001992024051012000000001",
                        EvtTotal = new EvtTotal
                        {
                            IdeEvento = new IdeEvento { PerApur = "2024-05" },
                            IdeRecRetorno = new IdeRecRetorno { IdeStatus = new IdeStatus { CdRetorno = cdRetorno, DescRetorno = "retorno" } },
                            InfoRecEv = new InfoRecEv { TpEv = tpEv, IdEv = "ID1112223330000002024051012000000002", DhProcess = "2024-05-10T12:00:00" },
                            InfoTotal = infoTotal
                        }
                    }
                }
            };

        private static ContextoGravado ContextoComProtocoloConhecido()
        {
            var contexto = ContextoGravado.Novo();
            // IdEvtRet 7 and both existence flags set to true make the stored protocol and event
            // rows look present.
            contexto.Respostas[typeof(VerificaSeExisteRegistros)] = new VerificaSeExisteRegistros { IdEvtRet = 7, ExisteRegEvtRet = true, ExisteRegEfdEventos = true };
            return contexto;
        }

        [Fact]
        public void A_rejected_event_without_totals_is_stored_for_a_known_protocol()
        {
            var contexto = ContextoComProtocoloConhecido();

            // InfoTotal is null, so storing the reply must not depend on totals. The test expects
            // Erro 0 and an update of EFD_EVENTOS.
            var resposta = Modulo<FatEfdReinfEvtTotalModulo>(contexto).GravarEFDReinfEvtTotal(RespostaDeProtocoloConhecido("4010", "1", null));

            Assert.Equal(0, resposta.Erro);
            // The match is on the exact lowercase text update EFD_EVENTOS, so a change of case or
            // spacing in the module's SQL breaks this assert.
            Assert.Contains(contexto.Sql, sql => sql.Contains("update EFD_EVENTOS"));
        }

        [Fact]
        public void A_rejected_r1000_leaves_the_contributor_row_active()
        {
            var contexto = ContextoComProtocoloConhecido();

            Modulo<FatEfdReinfEvtTotalModulo>(contexto).GravarEFDReinfEvtTotal(RespostaDeProtocoloConhecido("1000", "1", new InfoTotal { NrRecArqBase = "1-00-0000-0000-0000001" }));

            // With TpEv 1000 and CdRetorno 1, no recorded statement may mention EFD_EVTINFOCONTRI
            // in any form.
            Assert.DoesNotContain(contexto.Sql, sql => sql.Contains("EFD_EVTINFOCONTRI"));
        }

        [Fact]
        public void Each_event_type_of_the_consolidated_listing_is_its_own_in_value()
        {
            var contexto = ContextoGravado.Novo();
            var pedido = new FatConsultaConsolidRetencaoFonteRequest
            {
                PerApur = "2024-05",
                NrInsc = "11222333",
                TipoEventos = new List<FatConsultaConsolidRetencaoFonteRequest.TipoEvento>
                {
                    new FatConsultaConsolidRetencaoFonteRequest.TipoEvento { TpEvento = "4010" },
                    new FatConsultaConsolidRetencaoFonteRequest.TipoEvento { TpEvento = "4020" }
                }
            };

            Modulo<FatEFDReinfConsolidRetencaoFonteModulo>(contexto).ConsultarEFDReinfConsolidRetencaoFonte(pedido);

            // Single requires exactly one recorded parameter object, so the listing must bind its
            // values once.
            var eventos = contexto.Parametros.Single().GetType().GetProperty("eventos").GetValue(contexto.Parametros.Single());
            // The event types are bound as a single collection in request order, not joined into
            // one string.
            Assert.Equal(new[] { "4010", "4020" }, Assert.IsAssignableFrom<IEnumerable>(eventos).Cast<string>());
        }

        [Fact]
        public void Importing_again_a_file_already_imported_deletes_no_stored_declaration()
        {
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(int)] = 1;   // every declaration of the file is already stored
            // The module comes from its public constructor and is then handed to NoContexto with
            // the recorded context.
            var modulo = ContextoGravado.NoContexto(new FatBelrorixImportaSpedModulo(), contexto.Contexto);
            var sped = new InfSped
            {
                ide = new[]
                {
                    new InfSpedIde
                    {
                        CNPJ_FILIAL = "11222333000181",
                        regExp = new[]
                        {
                            new InfSpedIdeRegExp
                            {
                                nroDE = "2400000001", indDoc = 0, dtDE = "2024-05-10", natExp = 0, nroRE = 240000001, dtRE = "2024-05-10",
                                chcEMB = "CHC1", dtCHC = "2024-05-11", dtAVB = "2024-05-12", tpCHC = 1, PAIS = 249,
                                detExp = new[] { new InfSpedIdeRegExpDetExp { codMod = "55", serie = "1", numDoc = 123, chvNFe = "3524051122233300018155001000000123", dtDoc = "2024-05-09", codItem = "P1" } }
                            }
                        }
                    }
                }
            };
            // The Cnpj matches the CNPJ_FILIAL of the file's ide, which links the declarations to
            // company 1 and dealer 1.
            var diretorios = new List<FatDiretorioELModel> { new FatDiretorioELModel { Empresa = 1, Revenda = 1, Cnpj = "11222333000181" } };

            // CarregarSpedEL returns false for this file. No recorded statement may start with
            // delete, whatever its case and after leading spaces are trimmed.
            Assert.False(modulo.CarregarSpedEL(sped, diretorios, "exportacao.xml"));
            Assert.DoesNotContain(contexto.Sql, sql => sql.TrimStart().StartsWith("delete", System.StringComparison.OrdinalIgnoreCase));
        }
    }
}
