/*
 * Works out how the five parts price policy options (0 to 4) should be shown for a service order:
 * whether each is visible, enabled, checked, and what caption it carries. There are two entry
 * points. VerificaPoliticaPrecoRequisicao builds the state for requisitions, and
 * VerificaPoliticaPrecoAtendimento builds it for the service screen. Both read the dealer's parts
 * parameters, look up the policy saved for the contact and request through RetornaPoliticaPreco,
 * and map a policy number to a single checked option through
 * RetornaPoliticaPrecoCheckedRequisicao. Enabled state comes from the user's permission check on
 * code 249, or from the dealer's department and origin flags. The small RENNOTIA helpers at the
 * top build uniform enabled or checked objects and share no state with the rest.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Valvivia.Modulo;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Fabrica.RENNOTIA;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Seguranca.Modulo;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Http;
using System.Net.Http;
using System.Web;
using System.Xml.Serialization;
using MelveLin.Financeiro.Compartilhado.Modulo;
using MelveLin.Financeiro.Compartilhado.Modulos;
using MelveLin.Financeiro.Modulos;
using MelveLin.Gerencial.Modulos;
using MelveLin.Fabrica.Chrysler.Modulo;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Fabrica.RENNOTIA.Modulo.Pecas;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Fabrica.Selrozo.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Faturamento.Modulos;
using MelveLin.Pecas.Modulo;
using NPOI.HSSF.Record;
using System.ServiceModel;
using MelveLin.Pecas.Modulos;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AgendamentoModulo : BaseModulo
    {

        /// <summary>
        /// All five RENNOTIA policies share one enabled state. For example, false disables 0 through 4
        /// together.
        /// </summary>
        public PoliticasRennotiaHabilitada HabilitaDesabilitaPoliticas(bool permite)
        {
            return new PoliticasRennotiaHabilitada()
            {
                PoliticaPrecoRennotia0Habilitada = permite,
                PoliticaPrecoRennotia1Habilitada = permite,
                PoliticaPrecoRennotia2Habilitada = permite,
                PoliticaPrecoRennotia3Habilitada = permite,
                PoliticaPrecoRennotia4Habilitada = permite
            };
        }

        /// <summary>
        /// Marks exactly one RENNOTIA policy as checked, the one whose enum value equals politica.
        /// Every other flag keeps the default it has in a new PoliticasRennotiaChecked.
        /// </summary>
        public PoliticasRennotiaChecked SetaPoliticasRennotia(int politica)
        {
            var politicaRennotiaChecked = new PoliticasRennotiaChecked();

            // No default branch, so a value that matches none of PoliticaPreco0 to PoliticaPreco4
            // returns an object with nothing set to true.
            switch (politica)
            {
                case (int)PoliticaPrecoPecaEnum.PoliticaPreco0:
                    politicaRennotiaChecked.PoliticaPrecoRennotia0Checked = true;
                    break;
                case (int)PoliticaPrecoPecaEnum.PoliticaPreco1:
                    politicaRennotiaChecked.PoliticaPrecoRennotia1Checked = true;
                    break;
                case (int)PoliticaPrecoPecaEnum.PoliticaPreco2:
                    politicaRennotiaChecked.PoliticaPrecoRennotia2Checked = true;
                    break;
                case (int)PoliticaPrecoPecaEnum.PoliticaPreco3:
                    politicaRennotiaChecked.PoliticaPrecoRennotia3Checked = true;
                    break;
                case (int)PoliticaPrecoPecaEnum.PoliticaPreco4:
                    politicaRennotiaChecked.PoliticaPrecoRennotia4Checked = true;
                    break;
            }
            return politicaRennotiaChecked;
        }

        /// <summary>
        /// Returns a state with no RENNOTIA policy selected. The object has all five explicitly set to
        /// false.
        /// </summary>
        public PoliticasRennotiaChecked DesmarcaPoliticasRennotia()
        {
            return new PoliticasRennotiaChecked()
            {
                PoliticaPrecoRennotia0Checked = false,
                PoliticaPrecoRennotia1Checked = false,
                PoliticaPrecoRennotia2Checked = false,
                PoliticaPrecoRennotia3Checked = false,
                PoliticaPrecoRennotia4Checked = false
            };
        }

        /// <summary>
        /// Requisition variant. If the dealer uses price policies and uses neither the ABC nor the
        /// origin policy, all five options become visible. Captions come from the parts parameter
        /// record, enabled state comes from permission 249, and the checked option comes from the
        /// policy saved for the request. Otherwise the method returns a fresh
        /// ControlaPoliticasPreco with none of these fields assigned.
        /// </summary>
        public ControlaPoliticasPreco VerificaPoliticaPrecoRequisicao(int empresa, int revenda, int usuario, long? contato,
            int? nroSolicitacao)
        {
            var pecParametroModulo = new PecParametroModulo();
            var oficinaModulo = new FuncoesGeraisOficinaModulo();
            var funcoesGerais = new MelveLin.Geral.FuncoesGerais();
            var resultado = new ControlaPoliticasPreco();
            var utilizaPoliticaPreco = oficinaModulo.UtilizaPoliticaPrecoPecas(empresa, revenda);
            int? PoliticaAtual = null;

            // Both conditions are needed. ValidaPoliticaPrecoRequisicaoAux returns true only when
            // ABC and origin policies are both off, so either one being on hides the whole policy
            // group.
            if (utilizaPoliticaPreco &&
                ValidaPoliticaPrecoRequisicaoAux(empresa, revenda))
            {
                resultado.SeparadorPoliticaPrecoVisivel = true;
                resultado.PoliticadePreco0Visivel = true;
                resultado.PoliticadePreco1Visivel = true;
                resultado.PoliticadePreco2Visivel = true;
                resultado.PoliticadePreco3Visivel = true;
                resultado.PoliticadePreco4Visivel = true;
                // These false values are placeholders. They are overwritten near the end of this
                // block by the result of RetornaPoliticaPrecoCheckedRequisicao, which always sets
                // exactly one option.
                resultado.PoliticaPreco0Checked = false;
                resultado.PoliticaPreco1Checked = false;
                resultado.PoliticaPreco2Checked = false;
                resultado.PoliticaPreco3Checked = false;
                resultado.PoliticaPreco4Checked = false;

                // The parameter record may be null. In that case no caption is assigned here and
                // RetornaPoliticaAtual returns null, which leads to policy 0 being checked.
                var politicas = pecParametroModulo.ObterRegistroPecParametro(empresa, revenda);

                if (politicas != null)
                {
                    // Policy 0 never gets a caption in this method. Policies 1 to 4 get one only
                    // when their description is non-empty, so an empty description leaves that
                    // caption at whatever the result object holds by default.
                    if (!string.IsNullOrEmpty(politicas.DesPolitica1))
                    {
                        resultado.PoliticadePreco1Caption = "Política 1(249)- " + politicas.DesPolitica1;
                    }
                    if (!string.IsNullOrEmpty(politicas.DesPolitica2))
                    {
                        resultado.PoliticadePreco2Caption = "Política 2(249)- " + politicas.DesPolitica2;
                    }
                    if (!string.IsNullOrEmpty(politicas.DesPolitica3))
                    {
                        resultado.PoliticadePreco3Caption = "Política 3(249)- " + politicas.DesPolitica3;
                    }
                    if (!string.IsNullOrEmpty(politicas.DesPolitica4))
                    {
                        resultado.PoliticadePreco4Caption = "Política 4(249)- " + politicas.DesPolitica4;
                    }
                }

                // The permission check has no partial outcome here. It enables all five options or
                // disables all five.
                var podeAlterarPolitica = funcoesGerais.PermissaoFuncao(usuario, 249);

                var politicaHabilitado = RetornaPoliticaPrecoHabilitadoRequisicao(podeAlterarPolitica);

                resultado.PoliticadePreco0Habilitado = politicaHabilitado.PoliticadePreco0Habilitado;
                resultado.PoliticadePreco1Habilitado = politicaHabilitado.PoliticadePreco1Habilitado;
                resultado.PoliticadePreco2Habilitado = politicaHabilitado.PoliticadePreco2Habilitado;
                resultado.PoliticadePreco3Habilitado = politicaHabilitado.PoliticadePreco3Habilitado;
                resultado.PoliticadePreco4Habilitado = politicaHabilitado.PoliticadePreco4Habilitado;

                // Null contact and request are turned into 0 before the call. The lookup therefore
                // runs with 0 for either value instead of being skipped.
                PoliticaAtual = RetornaPoliticaAtual(politicas, empresa, revenda, nroSolicitacao ?? 0, contato ?? 0);

                // For example, a saved policy equal to PoliticaPreco3 checks only option 3. A null
                // result, or any value not mapped to 1 to 4, checks option 0.
                var politicaChecked = RetornaPoliticaPrecoCheckedRequisicao(PoliticaAtual);

                resultado.PoliticaPreco1Checked = politicaChecked.PoliticaPreco1Checked;
                resultado.PoliticaPreco2Checked = politicaChecked.PoliticaPreco2Checked;
                resultado.PoliticaPreco3Checked = politicaChecked.PoliticaPreco3Checked;
                resultado.PoliticaPreco4Checked = politicaChecked.PoliticaPreco4Checked;
                resultado.PoliticaPreco0Checked = politicaChecked.PoliticaPreco0Checked;
            }
            return resultado;
        }

        /// <summary>
        /// Returns true only when the dealer uses neither the ABC policy nor the origin policy. The
        /// origin check runs only when the ABC check is false, because the &amp;&amp;
        /// short-circuits.
        /// </summary>
        private bool ValidaPoliticaPrecoRequisicaoAux(int empresa, int revenda)
        {
            var pecParametroModulo = new PecParametroModulo();

            var utilizaPoliticaAbc = pecParametroModulo.UtilizaPoliticaAbc(empresa, revenda);

            if ((!utilizaPoliticaAbc) && (!pecParametroModulo.UtilizaPoliticaOrigem(empresa, revenda)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the policy saved for the request, but only when a parameter record exists. With
        /// a null politicas the lookup still runs, yet its result is discarded and null is
        /// returned.
        /// </summary>
        public int? RetornaPoliticaAtual(PecParametroModel politicas, int empresa, int revenda, int? nroSolicitacao, long? contato)
        {
            int? policitaAtual = null;

            // Nulls are replaced by 0 here, so RetornaPoliticaPreco always receives non-null
            // values from this caller.
            int? politicaPreco = RetornaPoliticaPreco(empresa, revenda, nroSolicitacao ?? 0, contato ?? 0);

            if (politicas != null && politicaPreco != null)
            {
                policitaAtual = politicaPreco;
            }
            return policitaAtual;
        }

        /// <summary>
        /// Reads the price policy stored for the contact and request through OfiSolicitacaoModulo.
        /// It returns null only when contato or nroSolicitacao is null, or when that module returns
        /// null.
        /// </summary>
        private int? RetornaPoliticaPreco(int empresa, int revenda, int? nroSolicitacao, long? contato)
        {
            var solicitacaoModulo = new OfiSolicitacaoModulo();
            int? politicaPreco = null;

            if (contato != null && nroSolicitacao != null)
            {
                politicaPreco = solicitacaoModulo.ObterPoliticaPrecoPeca(empresa, revenda, contato.Value,
                    nroSolicitacao.Value);
            }
            return politicaPreco;
        }

        /// <summary>
        /// Maps the single permission result onto all five options. True enables every option and
        /// false disables every option, so the group is never partly enabled.
        /// </summary>
        private PoliticaPrecoHabilitadoAuxiliar RetornaPoliticaPrecoHabilitadoRequisicao(bool podeAlterarPolitica)
        {
            var politicaHabilitado = new PoliticaPrecoHabilitadoAuxiliar();

            if (podeAlterarPolitica)
            {
                politicaHabilitado.PoliticadePreco0Habilitado = true;
                politicaHabilitado.PoliticadePreco1Habilitado = true;
                politicaHabilitado.PoliticadePreco2Habilitado = true;
                politicaHabilitado.PoliticadePreco3Habilitado = true;
                politicaHabilitado.PoliticadePreco4Habilitado = true;
            }
            else
            {
                politicaHabilitado.PoliticadePreco0Habilitado = false;
                politicaHabilitado.PoliticadePreco1Habilitado = false;
                politicaHabilitado.PoliticadePreco2Habilitado = false;
                politicaHabilitado.PoliticadePreco3Habilitado = false;
                politicaHabilitado.PoliticadePreco4Habilitado = false;
            }

            return politicaHabilitado;
        }

        /// <summary>
        /// Turns a policy number into exactly one checked option. PoliticaPreco1 to PoliticaPreco4
        /// check their own option. Null or any other value falls into the final else and checks
        /// option 0, so option 0 is the fallback.
        /// </summary>
        private PoliticaPrecoCheckedAuxiliar RetornaPoliticaPrecoCheckedRequisicao(int? politicaAtual)
        {
            var politicaChecked = new PoliticaPrecoCheckedAuxiliar();

            if (politicaAtual == (int)PoliticaPrecoPecaEnum.PoliticaPreco1)
            {
                politicaChecked.PoliticaPreco1Checked = true;
            }
            else if (politicaAtual == (int)PoliticaPrecoPecaEnum.PoliticaPreco2)
            {
                politicaChecked.PoliticaPreco2Checked = true;
            }
            else if (politicaAtual == (int)PoliticaPrecoPecaEnum.PoliticaPreco3)
            {
                politicaChecked.PoliticaPreco3Checked = true;
            }
            else if (politicaAtual == (int)PoliticaPrecoPecaEnum.PoliticaPreco4)
            {
                politicaChecked.PoliticaPreco4Checked = true;
            }
            else
            {
                politicaChecked.PoliticaPreco0Checked = true;
            }

            return politicaChecked;
        }

        /// <summary>
        /// Builds the policy state for the service screen. It uses the dealer's department and
        /// origin settings, then the RENNOTIA policy settings when they apply.
        /// </summary>
        private ControlaPoliticasPreco VerificaPoliticaPrecoAtendimento(int empresa, int revenda, int usuario, long? contato, int? nroSolicitacao)
        {

            var PecParametroModulo = new PecParametroModulo();
            var rennotiaParametroModulo = new RENNOTIAParametroModulo();
            var processoXEntryModulo = new RennotiaProcessoXentryModulo();
            var funcoesGerais = new MelveLin.Geral.FuncoesGerais();
            var resultado = new ControlaPoliticasPreco();
            var politicas = PecParametroModulo.ObterRegistroPecParametro(empresa, revenda);
            // PecParametroModulo.VerificaPolitica is called on a new instance and uses the user.
            // Its UsaPoliticaPreco, PoliticaUnica and descriptions drive the RENNOTIA branch
            // further down.
            var politicasRennotia = new PecParametroModulo().VerificaPolitica(empresa, revenda, usuario);
            var possuiXentry = rennotiaParametroModulo.UtilizaXentry(empresa, revenda);
            // AtualizaGradeXentry is called on every call with 0 as its third argument, even when
            // the dealer does not use Xentry. Only its DesabilitouXEntry flag is kept.
            var adicionouPecaXentry = processoXEntryModulo.AtualizaGradeXentry(empresa, revenda, 0, contato).DesabilitouXEntry;

            // When Xentry is in use and the grid update reports Xentry disabled, the method
            // returns an untouched ControlaPoliticasPreco. No enabled, checked, visible or caption
            // value is assigned in that case.
            if (possuiXentry && adicionouPecaXentry)
            {
                return resultado;
            }

            // politicas is dereferenced without a null check. The department and origin flags are
            // compared against 'S', so null or any other character counts as "not used".
            var politicaPrecoHabilitado = RetornaPoliticaPrecoHabilitadoAtendimento(politicas.UtilizaPoltDeptoAbc, politicas.UtilizaPoliticaOrigemPcIt);

            resultado.PoliticadePreco0Habilitado = politicaPrecoHabilitado.PoliticadePreco0Habilitado;
            resultado.PoliticadePreco1Habilitado = politicaPrecoHabilitado.PoliticadePreco1Habilitado;
            resultado.PoliticadePreco2Habilitado = politicaPrecoHabilitado.PoliticadePreco2Habilitado;
            resultado.PoliticadePreco3Habilitado = politicaPrecoHabilitado.PoliticadePreco3Habilitado;
            resultado.PoliticadePreco4Habilitado = politicaPrecoHabilitado.PoliticadePreco4Habilitado;

            // This helper sets all five checked flags to false whatever the flags hold. Without
            // the RENNOTIA branch below, the service screen therefore shows no option checked.
            var politicaPrecoChecked = RetornaPoliticaPrecoCheckedAtendimento(politicas.UtilizaPoltDeptoAbc,
                politicas.UtilizaPoliticaOrigemPcIt);

            resultado.PoliticaPreco0Checked = politicaPrecoChecked.PoliticaPreco0Checked;
            resultado.PoliticaPreco1Checked = politicaPrecoChecked.PoliticaPreco1Checked;
            resultado.PoliticaPreco2Checked = politicaPrecoChecked.PoliticaPreco2Checked;
            resultado.PoliticaPreco3Checked = politicaPrecoChecked.PoliticaPreco3Checked;
            resultado.PoliticaPreco4Checked = politicaPrecoChecked.PoliticaPreco4Checked;


            // The RENNOTIA branch overrides the checked, enabled and visible state set above.
            // Outside this branch the visible flags and captions are not assigned in this method.
            if (politicasRennotia.UsaPoliticaPreco)
            {
                // Read before the checked logic but applied only at the end, where it sets enabled
                // state for all five options at once.
                var podeAlterarPolitica = funcoesGerais.PermissaoFuncao(usuario, 249);
                int? PoliticaAtual = null;

                // A saved policy for the request wins. Nulls are coalesced to 0 as on the
                // requisition path, so a null here means the module returned no saved policy.
                PoliticaAtual = RetornaPoliticaPreco(empresa, revenda, nroSolicitacao ?? 0, contato ?? 0);
                if (PoliticaAtual != null)
                {
                    var politicaChecked = RetornaPoliticaPrecoCheckedRequisicao(PoliticaAtual);

                    resultado.PoliticaPreco0Checked = politicaChecked.PoliticaPreco0Checked;
                    resultado.PoliticaPreco1Checked = politicaChecked.PoliticaPreco1Checked;
                    resultado.PoliticaPreco2Checked = politicaChecked.PoliticaPreco2Checked;
                    resultado.PoliticaPreco3Checked = politicaChecked.PoliticaPreco3Checked;
                    resultado.PoliticaPreco4Checked = politicaChecked.PoliticaPreco4Checked;
                }
                else
                {
                    // With no saved policy, the dealer's single configured policy (PoliticaUnica)
                    // decides the checked option. A PoliticaUnica outside PoliticaPreco1 to
                    // PoliticaPreco4 checks option 0.
                    var politicaChecked = RetornaPoliticaPrecoCheckedRequisicao(politicasRennotia.PoliticaUnica);

                    resultado.PoliticaPreco0Checked = politicaChecked.PoliticaPreco0Checked;
                    resultado.PoliticaPreco1Checked = politicaChecked.PoliticaPreco1Checked;
                    resultado.PoliticaPreco2Checked = politicaChecked.PoliticaPreco2Checked;
                    resultado.PoliticaPreco3Checked = politicaChecked.PoliticaPreco3Checked;
                    resultado.PoliticaPreco4Checked = politicaChecked.PoliticaPreco4Checked;
                }

                // In this path the captions come from the RENNOTIA policy settings, not from the parts
                // parameter record used on the requisition screen.
                var politicasDescricao = RetornaDescricoesPolitica(politicasRennotia);

                // Same pattern as the requisition path. Only non-empty descriptions 1 to 4 produce
                // a caption, and option 0 never gets one.
                if (!string.IsNullOrEmpty(politicasDescricao.DesPolitica1))
                {
                    resultado.PoliticadePreco1Caption = "Política 1(249)- " + politicasDescricao.DesPolitica1;
                }
                if (!string.IsNullOrEmpty(politicasDescricao.DesPolitica2))
                {
                    resultado.PoliticadePreco2Caption = "Política 2(249)- " + politicasDescricao.DesPolitica2;
                }
                if (!string.IsNullOrEmpty(politicasDescricao.DesPolitica3))
                {
                    resultado.PoliticadePreco3Caption = "Política 3(249)- " + politicasDescricao.DesPolitica3;
                }
                if (!string.IsNullOrEmpty(politicasDescricao.DesPolitica4))
                {
                    resultado.PoliticadePreco4Caption = "Política 4(249)- " + politicasDescricao.DesPolitica4;
                }

                // The checked state stays as the saved or single policy chose above. Enabled state
                // follows only the user's permission here, not the department or origin flags.
                resultado.PoliticadePreco0Visivel = true;
                resultado.PoliticadePreco1Visivel = true;
                resultado.PoliticadePreco2Visivel = true;
                resultado.PoliticadePreco3Visivel = true;
                resultado.PoliticadePreco4Visivel = true;
                // This replaces the enabled state from RetornaPoliticaPrecoHabilitadoAtendimento.
                // A dealer with the department or origin flag on still gets enabled options here
                // when the user holds permission 249.
                resultado.PoliticadePreco0Habilitado = podeAlterarPolitica;
                resultado.PoliticadePreco1Habilitado = podeAlterarPolitica;
                resultado.PoliticadePreco2Habilitado = podeAlterarPolitica;
                resultado.PoliticadePreco3Habilitado = podeAlterarPolitica;
                resultado.PoliticadePreco4Habilitado = podeAlterarPolitica;
            }
            return resultado;
        }


        /// <summary>
        /// Disables all five options when either the ABC department flag or the origin flag is
        /// exactly 'S'. For example, 'S' and null gives all disabled, while 'N' and null gives all
        /// enabled. A lowercase 's' does not count as on.
        /// </summary>
        private PoliticaPrecoHabilitadoAuxiliar RetornaPoliticaPrecoHabilitadoAtendimento(char? utilizaPolDeptoAbc, char? utilizaPoliticaOrigemPcIt)
        {
            var politicaHabilitado = new PoliticaPrecoHabilitadoAuxiliar();

            if (utilizaPolDeptoAbc == 'S' ||
                utilizaPoliticaOrigemPcIt == 'S')
            {
                politicaHabilitado.PoliticadePreco0Habilitado = false;
                politicaHabilitado.PoliticadePreco1Habilitado = false;
                politicaHabilitado.PoliticadePreco2Habilitado = false;
                politicaHabilitado.PoliticadePreco3Habilitado = false;
                politicaHabilitado.PoliticadePreco4Habilitado = false;
            }
            else
            {
                politicaHabilitado.PoliticadePreco0Habilitado = true;
                politicaHabilitado.PoliticadePreco1Habilitado = true;
                politicaHabilitado.PoliticadePreco2Habilitado = true;
                politicaHabilitado.PoliticadePreco3Habilitado = true;
                politicaHabilitado.PoliticadePreco4Habilitado = true;
            }

            return politicaHabilitado;
        }

        /// <summary>
        /// Returns all five options unchecked. It gives that result for every combination of flag
        /// values, because the block below assigns the same false values already set.
        /// </summary>
        private PoliticaPrecoCheckedAuxiliar RetornaPoliticaPrecoCheckedAtendimento(char? utilizaPolDeptoAbc, char? utilizaPoliticaOrigemPcIt)
        {
            var politicaChecked = new PoliticaPrecoCheckedAuxiliar();

            politicaChecked.PoliticaPreco0Checked = false;
            politicaChecked.PoliticaPreco1Checked = false;
            politicaChecked.PoliticaPreco2Checked = false;
            politicaChecked.PoliticaPreco3Checked = false;
            politicaChecked.PoliticaPreco4Checked = false;

            // The flags are compared exactly as on the enabled helper, 'S' on either one. This
            // condition does not change the outcome, because both branches end with every option
            // unchecked.
            if (utilizaPolDeptoAbc == 'S' ||
                utilizaPoliticaOrigemPcIt == 'S')
            {
                politicaChecked.PoliticaPreco0Checked = false;
                politicaChecked.PoliticaPreco1Checked = false;
                politicaChecked.PoliticaPreco2Checked = false;
                politicaChecked.PoliticaPreco3Checked = false;
                politicaChecked.PoliticaPreco4Checked = false;
            }
            return politicaChecked;
        }
    }
}
