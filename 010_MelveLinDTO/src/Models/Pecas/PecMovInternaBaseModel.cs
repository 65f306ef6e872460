namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Key of PEC_MOV_INTERNA (EMPRESA, REVENDA, ID), bound as :Empresa, :Revenda and :Id.
    /// </summary>
    public class PecMovInternaBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Id { get; set; }
    }
}
