namespace MelveLin.DTO.Models.Oficina.OrdemServico
{
    /// <summary>
    /// Permission flags for the numbered functions, used when the third-party request screen starts
    /// up.
    /// </summary>
    public class ResponseInicializacaoModel
    {
        public bool PossuiPermissaoFuncao284 { get; set; }
        public bool PossuiPermissaoFuncao848 { get; set; }
        public bool PossuiPermissaoFuncao865 { get; set; }
        public bool PossuiPermissaoFuncao866 { get; set; }
        public bool PossuiPermissaoFuncao867 { get; set; }
        public bool PossuiPermissaoFuncao868 { get; set; }
        public bool UsaRequisicaoServicoTerceiro { get; set; }
    }
}
