namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Parameters of the FAT_CLIENTE_MUNICIPIO update: the new values and, as OriginalCliente and
    /// OriginalCodMunicipio, the key of the row as it was before the change.
    /// </summary>
    public class FatClienteMunicipioUpdateModel : FatClienteMunicipioModel
    {
        public FatClienteMunicipioUpdateModel(FatClienteMunicipioModel registro, FatClienteMunicipioBaseModel identificadorRegistro)
        {
            Cliente = registro.Cliente;
            CodMunicipio = registro.CodMunicipio;
            IsentarIss = registro.IsentarIss;
            OriginalCliente = identificadorRegistro.Cliente;
            OriginalCodMunicipio = identificadorRegistro.CodMunicipio;
        }

        public int OriginalCliente { get; set; }
        public int OriginalCodMunicipio { get; set; }
    }
}
