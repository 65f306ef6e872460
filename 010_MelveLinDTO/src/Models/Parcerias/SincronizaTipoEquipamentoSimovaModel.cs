/*
 * Describes an equipment type for synchronisation, with its description, code and active flag held
 * as plain strings.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Parcerias
{
    public class SincronizaTipoEquipamentoSimovaModel
    {
        public string Descricao { get; set; }
        public string CodigoTipoEquipamento { get; set; }
        public string Ativo { get; set; }
    }

}
