
/*
 * Describes a stoppage record for synchronisation, with its code, description and active flag all
 * held as strings.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class SincronizaParadaSimovaModel : SincronizaSimovaModel
    {
        public string CodigoParada { get; set; }
        public string Descricao { get; set; }
        public string Ativo { get; set; }
    }
}
