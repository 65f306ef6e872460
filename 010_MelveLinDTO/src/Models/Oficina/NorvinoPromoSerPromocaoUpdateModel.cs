namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Update parameters: the new values from registro and the key the row is stored under
    /// (Original*) from identificadorRegistro.
    /// </summary>
    public class NorvinoPromoSerPromocaoUpdateModel : NorvinoPromoSerPromocaoModel
    {
        public long OriginalId { get; set; }

        public NorvinoPromoSerPromocaoUpdateModel(NorvinoPromoSerPromocaoModel registro, NorvinoPromoSerPromocaoBaseModel identificadorRegistro)
        {
            OriginalId = identificadorRegistro.Id;
            IdNorvinoPromoServico = registro.IdNorvinoPromoServico;
            Id = registro.Id;
            ValDesconto = registro.ValDesconto;
            PerDesconto = registro.PerDesconto;
            Beneficio = registro.Beneficio;
            TipoBeneficio = registro.TipoBeneficio;
            Promocao = registro.Promocao;
            OpcaoSelecionada = registro.OpcaoSelecionada;
            MapVersion = registro.MapVersion;
            Mensagem = registro.Mensagem;
        }
    }
}
