using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Models.Oficina.Cadastro.CadastroServico
{
    /// <summary>
    /// Update parameters: the new values from registro and the key the row is stored under
    /// (Original*) from identificadorRegistro.
    /// </summary>
    public class GerAlertaServicoUpdateModel : GerAlertaServicoModel
    {
        public long OriginalId { get; set; }

        public GerAlertaServicoUpdateModel(GerAlertaServicoModel registro, GerAlertaServicoBaseModel identificadorRegistro)
        {
            OriginalId = identificadorRegistro.Id;
            Id = registro.Id;
            AtendeuAlerta = registro.AtendeuAlerta;
            DtaConclusao = registro.DtaConclusao;
            DtaInclusao = registro.DtaInclusao;
            Empresa = registro.Empresa;
            Revenda = registro.Revenda;
            Servico = registro.Servico;
            Status = registro.Status;
            Usuario = registro.Usuario;
        }
    }
}
