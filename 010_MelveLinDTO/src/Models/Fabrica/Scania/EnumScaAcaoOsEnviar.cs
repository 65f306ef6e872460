namespace MelveLin.DTO.Models.Fabrica.Scania
{
    /// <summary>
    /// Action code of a SCA_OS_ENVIAR queue row (column ACAO): what the Digital Dealer send does
    /// with the record. The writers of the queue use 0 to include, 1 to change, 2 to remove and 3
    /// to update the whole order (e.g. on closing it).
    /// </summary>
    public enum EnumScaAcaoOsEnviar
    {
        CREATE = 0,
        UPDATE_AP = 1,
        DELETE = 2,
        UPDATE = 3,
        SELECT = 4,
        SELECT_AP = 5,
        SELECT_MAIN = 6,
        SELECT_PLANN = 7
    }
}
