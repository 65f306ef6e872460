namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// Parameters of the PEC_EQUALIZADOR update: the new values of the row and, as Original*, the
    /// key of the row being changed.
    /// </summary>
    public class PecEqualizadorUpdateModel : PecEqualizadorModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalItemEstoque { get; set; }

        public PecEqualizadorUpdateModel()
        {
        }

        public PecEqualizadorUpdateModel(PecEqualizadorModel registro, PecEqualizadorBaseModel identificadorRegistro)
        {
            Empresa = registro.Empresa;
            Revenda = registro.Revenda;
            ItemEstoque = registro.ItemEstoque;
            ItemEstoquePub = registro.ItemEstoquePub;
            DesItemEstoque = registro.DesItemEstoque;
            QtdSugerida = registro.QtdSugerida;
            Status = registro.Status;
            Saldo = registro.Saldo;
            OriginalEmpresa = identificadorRegistro.Empresa;
            OriginalRevenda = identificadorRegistro.Revenda;
            OriginalItemEstoque = identificadorRegistro.ItemEstoque;
        }
    }
}
