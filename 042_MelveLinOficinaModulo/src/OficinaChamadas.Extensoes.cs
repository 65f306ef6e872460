using System;
using System.Data;
using System.Linq;
using MelveLin.Geral;
using MelveLin.Infra.Enum;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Calls in the forms the workshop modules write them, each handing on to the method that does
    /// the work: PermissaoFuncao with a named function, VerificaMarca over a list of brands,
    /// DataHoraPSql for the module's database type and SimpleRoundTo on a value.
    /// </summary>
    public static class OficinaChamadas
    {
        /// <summary>
        /// SMSConfigurado for a type that asks no work order type ("O", the budget SMS).
        /// </summary>
        public static bool SMSConfigurado(this FuncoesGerais funcoesGerais, int empresa, int revenda, string tipoSMS, IDbTransaction transaction = null)
        {
            return funcoesGerais.SMSConfigurado(empresa, revenda, tipoSMS, "", transaction);
        }

        /// <summary>
        /// SMSCliente with the country code, area code and mobile given back as out values.
        /// </summary>
        public static bool SMSCliente(this FuncoesGerais funcoesGerais, int empresa, int revenda, int cliente, out int codPais, out int ddd, out int celular, IDbTransaction transaction = null)
        {
            codPais = 0;
            ddd = 0;
            celular = 0;
            return funcoesGerais.SMSCliente(empresa, revenda, cliente, ref codPais, ref ddd, ref celular, transaction);
        }

        public static bool PermissaoFuncao(this FuncoesGerais funcoesGerais, int usuario, PermissaoUsuarioEnum funcao, IDbTransaction transaction = null)
        {
            return funcoesGerais.PermissaoFuncao(usuario, (int)funcao, transaction);
        }

        /// <summary>
        /// True when the brand is any of the given ones (each checked as CNPMarcas.VerificaMarca does).
        /// </summary>
        public static bool VerificaMarca(this string marca, string[] marcasValidar)
        {
            return marcasValidar.Any(marcaValidar => CNPMarcas.VerificaMarca(marca, marcaValidar));
        }

        public static string DataHoraPSql(this DateTime? data, TipoBanco bancoDados)
        {
            return CNPUtils.DataHoraPSql(data, bancoDados);
        }

        /// <summary>
        /// Rounds to the given number of decimal places, halves up (CNPUtils.SimpleRoundTo with
        /// digito -casasDecimais): 0.505.SimpleRoundTo(2) gives 0.51.
        /// </summary>
        public static double SimpleRoundTo(this double valor, int casasDecimais)
        {
            return CNPUtils.SimpleRoundTo(valor, -casasDecimais);
        }
    }
}
