/*
 * A labour item of a company: code, short and full descriptions, situation and its date,
 * authorization, product id, data-lake flag and date, Selrozo type, chip and skill fields, and
 * other string flags.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiMaoDeObraModel
    {
        public int Empresa { get; set; }
        public string Maodeobra { get; set; }
        public string DesResumida { get; set; }
        public string DesMaodeobra { get; set; }
        public string Situacao { get; set; }
        public DateTime DtaSituacao { get; set; }
        public string Autorizacao { get; set; }
        public int IdProdutoLanreria { get; set; }
        public string EnviadoDatalake { get; set; }
        /// <summary>
        /// DtaEnviadoDatalake is non-nullable, so an item whose date was never set still carries
        /// DateTime.MinValue.
        /// </summary>
        public DateTime DtaEnviadoDatalake { get; set; }
        public string TipoSelrozo { get; set; }
        public string GeraChipSelrozo { get; set; }
        public string NivelHabilidadeSelrozo { get; set; }
        public string CosRevisao { get; set; }
        public string EnviaOssGm { get; set; }
        public string ScaDesSerie { get; set; }
    }
}
