/*
 * Builds the set of flags that decide which salesperson-maintenance fields are shown or required
 * for a given user, company and dealer. The dealer's brand and brand type are read once from
 * GerRevendaModulo. The flags are then derived from those two values, from user functions 521 and
 * 522, and from parameter lookups for Digitro telephony, WMS and, for three brands, CRM
 * integration. Flags that no branch assigns keep whatever value a new model starts with.
 * VerificarUsoDrabetix looks up the brand itself and delegates to VerificarMarcaUsoDrabetix, which
 * the main method calls directly with the brand it already holds.
 */
using System.ComponentModel.DataAnnotations;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Fabrica.Zentemex.Modulo;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;

namespace MelveLin.Application.Faturamento.Modulo
{
    public class FatApplicationVendedorModulo
    {
        /// <summary>
        /// Brand checks are exact, case-sensitive string comparisons, so a brand such as "vw" or
        /// one with trailing spaces matches no branch and gets only the flags assigned
        /// unconditionally.
        /// </summary>
        public InputVisiveisMntVendedorModel ObterInputVisiveisMntVendedor(int UsuarioSite, int Empresa, int Revenda)
        {
            InputVisiveisMntVendedorModel inputVisiveisMntVendedorModel = new InputVisiveisMntVendedorModel();
            GerRevendaModulo GerRevendaModulo = new GerRevendaModulo(Empresa, Revenda);
            string Marca = GerRevendaModulo.Marca;
            string tipoMarca = GerRevendaModulo.TipoMarca;
            // Drabetix counts only when the brand is NISS and the Drabetix DI parameter is enabled, so
            // a plain NISS brand alone makes neither CPF nor e-mail required.
            bool usoDrabetix = VerificarMarcaUsoDrabetix(Empresa, Revenda, Marca);

            // Function 521 controls seven fields at once, while 522 controls only Objetivo.
            bool AlterarCodigo = UsuariosModulo.getObterUsuarioPossuiFuncao(UsuarioSite, 521);
            bool AlterarObjetivo = UsuariosModulo.getObterUsuarioPossuiFuncao(UsuarioSite, 522);

            inputVisiveisMntVendedorModel.Codigo = AlterarCodigo;
            inputVisiveisMntVendedorModel.usuario = AlterarCodigo;
            inputVisiveisMntVendedorModel.RegioesDeAtuacao = AlterarCodigo;
            inputVisiveisMntVendedorModel.DetalheAdiciona = AlterarCodigo;
            inputVisiveisMntVendedorModel.TipoBox = AlterarCodigo;
            inputVisiveisMntVendedorModel.Mobile = AlterarCodigo;
            inputVisiveisMntVendedorModel.CentralTelefonicatxt = AlterarCodigo;
            inputVisiveisMntVendedorModel.Objetivo = AlterarObjetivo;
            inputVisiveisMntVendedorModel.AceitaColaboracao = Marca == "TOYO" ? true : false;
            inputVisiveisMntVendedorModel.CodGM = Marca == "GM" ? true : false;
            inputVisiveisMntVendedorModel.CodTrol = Marca == "TROL" ? true : false;
            inputVisiveisMntVendedorModel.VendedorAgendaTrol = Marca == "TROL" ? true : false;
            inputVisiveisMntVendedorModel.AgendaRenault = Marca == "RENA" ? true : false;
            // The && binds tighter than ||, so the type C check applies only to RENNOTIA: PEUG, CITR
            // and Drabetix with DI always require CPF.
            inputVisiveisMntVendedorModel.CPFObrigatorio = (Marca == "RENNOTIA" && (tipoMarca == "C") || Marca == "PEUG" || Marca == "CITR" || usoDrabetix) ? true : false;
            // E-mail is required exactly when Drabetix applies, while CPF also covers other
            // brands. For example, Marca "PEUG" gives CPFObrigatorio true and EmailObrigatorio
            // false.
            inputVisiveisMntVendedorModel.EmailObrigatorio = usoDrabetix;

            CacParametroModulo cacParametroModulo = new CacParametroModulo();
            bool UsaTelefoniaDigitro = cacParametroModulo.UtilizaIntegracaoDigitro(Empresa, Revenda);
            // This only switches CentralTelefonica on. When the integration is off, the field is
            // not forced to false and keeps the model's initial value. The WMS block below works
            // the same way.
            if (UsaTelefoniaDigitro)
            {
                inputVisiveisMntVendedorModel.CentralTelefonica = true;
            }

            WMSModulo wmsModulo = new WMSModulo();
            bool UsaIntegracaoWMS = wmsModulo.UtilizaIntegracaoWMS(Empresa, Revenda);
            if (UsaIntegracaoWMS)
            {
                inputVisiveisMntVendedorModel.UsaIntegracaoWMS = true;
            }

            inputVisiveisMntVendedorModel.UsaCheckLorneren = Marca == "HOND" ? true : false;

            // VW qualifies only with brand type A, while VALVIVIA qualifies regardless of type; only
            // one of CodVALVIVIA and CodVW can be set.
            if (Marca == "VW" && GerRevendaModulo.TipoMarca == "A" || Marca == "VALVIVIA")
            {
                if (Marca == "VALVIVIA")
                {
                    inputVisiveisMntVendedorModel.CodVALVIVIA = true;
                }
                else
                {
                    inputVisiveisMntVendedorModel.CodVW = true;
                }
            }

            if (Marca == "RALRETOR" || Marca == "CHRY" || Marca == "JEEP")
            {
                // LANRERIA CRM is read as the string "S", so any other value, including lowercase,
                // leaves the CRM field hidden.
                if (new MelveLin.Fabrica.Ralretor.Modulo.LanreriaParametroModulo(Empresa, Revenda).UtilizaIntegracaoCrm == "S")
                {
                    inputVisiveisMntVendedorModel.CRMFCA = true;
                }
            }

            // A Toyota dealer also gets AceitaColaboracao from the assignment above, so five
            // fields open up for that brand.
            if (Marca == "TOYO")
            {
                inputVisiveisMntVendedorModel.ConsultorRecepcao = true;
                inputVisiveisMntVendedorModel.ConsultorEntrega = true;
                inputVisiveisMntVendedorModel.TSA21 = true;
                inputVisiveisMntVendedorModel.UsaLDV = true;
            }

            if (Marca == "FORD")
            {
                inputVisiveisMntVendedorModel.CodStar = true;
                inputVisiveisMntVendedorModel.CodFordFacil = true;
                inputVisiveisMntVendedorModel.CodFordAgenda = true;
                inputVisiveisMntVendedorModel.VendedorAgenda = true;
            }

            if (Marca == "CITR" || Marca == "PEUG")
            {
                inputVisiveisMntVendedorModel.CodigoCitroen = true;
            }

            if (Marca == "RENNOTIA")
            {
                inputVisiveisMntVendedorModel.CodRENNOTIA = true;
                inputVisiveisMntVendedorModel.CenterBus = true;
                inputVisiveisMntVendedorModel.Especialidade = true;
                inputVisiveisMntVendedorModel.MesNaoValidar = true;
            }

            // Same brands as the CodigoCitroen block above. Unlike that block, this value is
            // assigned on every path, so it is explicitly false for every other brand.
            inputVisiveisMntVendedorModel.CodCitroenTordavik = (Marca == "PEUG") || (Marca == "CITR") ? true : false;

            return inputVisiveisMntVendedorModel;
        }

        /// <summary>
        /// Suits callers that lack the brand. It costs one extra dealer lookup compared with
        /// calling VerificarMarcaUsoDrabetix directly.
        /// </summary>
        public bool VerificarUsoDrabetix(int empresa, int revenda)
        {
            var rev = new GerRevendaModulo(empresa, revenda);
            return VerificarMarcaUsoDrabetix(empresa, revenda, rev.Marca);
        }

        /// <summary>
        /// Returns true only for brand NISS with the Drabetix DI parameter enabled for this company
        /// and dealer.
        /// </summary>
        public bool VerificarMarcaUsoDrabetix(int empresa, int revenda, string marca)
        {
            NisParametroModulo parametroModulo = new NisParametroModulo();
            if (marca == "NISS" && parametroModulo.UtilizaDrabetixDi(empresa, revenda, null))
                return true;

            return false;
        }
    }
}
