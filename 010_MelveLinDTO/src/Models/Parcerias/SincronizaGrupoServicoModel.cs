
/*
 * Describes a service group for synchronisation. Every field is held as text, including standard
 * time and labour.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class SincronizaGrupoServicoModel : SincronizaSimovaModel
    {
        public string CodigoGrupoServico { get; set; }
        public string Ativo { get; set; }
        public string Descricao { get; set; }
        public string TempoPadrao { get; set; }
        public string MaoDeObra { get; set; }
    }
}
