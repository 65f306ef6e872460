/*
 * Plain container of settable values, with no logic of its own.
 */
namespace MelveLin.Oficina.Model
{
    public class InicializaTelaReqDevResponse
    {
        public string NovaGarantiaRenault { get; set; }

        public bool RegistraVendaPerdidaOS { get; set; }

        /// <summary>
        /// This is nullable, so it can hold no value at all.
        /// </summary>
        public int? Mecanico { get; set; }

        public bool MecanicoAtivado { get; set; }

        public bool EncerrarOSPorSolicitacao { get; set; }
    }
}
