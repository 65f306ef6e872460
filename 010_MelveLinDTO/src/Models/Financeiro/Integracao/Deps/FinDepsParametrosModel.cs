/*
 * Holds the integration settings: two char flags, a Producao and a Homologacao value for each of
 * identifier, user, password and endpoint, and DepsVersao.
 */
namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class FinDepsParametrosModel
    {
        /// <summary>
        /// When unset, the char flags default to '\0', which matches no letter.
        /// </summary>
        public char DepsAtivo { get; set; }
        public char DepsGravaLog { get; set; }
        public string DepsIdentificadorProducao { get; set; }
        public string DepsIdentificadorHomologacao { get; set; }
        public string DepsUsuarioProducao { get; set; }
        public string DepsUsuarioHomologacao { get; set; }
        public string DepsSenhaProducao { get; set; }
        public string DepsSenhaHomologacao { get; set; }
        public string DepsEndPointProducao { get; set; }
        public string DepsEndPointHomologacao { get; set; }
        public string DepsVersao { get; set; }
    }
}
