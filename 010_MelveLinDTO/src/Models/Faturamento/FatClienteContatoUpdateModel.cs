/*
 * Builds an update record for a client contact that keeps both the old and the new key. The
 * constructor copies every FatClienteContatoModel field from the new data and takes only Cliente
 * and NroContato from the original, so an update can change the key columns themselves.
 * FatClienteContatoEstruturaUpdateModel carries exactly the two objects the constructor needs.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteContatoUpdateModel : FatClienteContatoModel
    {
        public int OriginalCliente { get; set; }
        public int OriginalNroContato { get; set; }

        /// <summary>
        /// Both arguments are dereferenced without checks, so a null throws NullReferenceException.
        /// For example, new data with Cliente 10 and NroContato 3 plus an original with Cliente 10
        /// and NroContato 2 gives OriginalNroContato 2 and NroContato 3.
        /// </summary>
        public FatClienteContatoUpdateModel(FatClienteContatoModel registroBase, FatClienteContatoBaseModel registroOriginal)
        {
            OriginalCliente = registroOriginal.Cliente;
            Cliente = registroBase.Cliente;
            OriginalNroContato = registroOriginal.NroContato;
            NroContato = registroBase.NroContato;
            NomeContato = registroBase.NomeContato;
            Cargo = registroBase.Cargo;
            Departamento = registroBase.Departamento;
            EMail = registroBase.EMail;
            DddTelefone = registroBase.DddTelefone;
            Telefone = registroBase.Telefone;
            Ramal = registroBase.Ramal;
            DddCelular = registroBase.DddCelular;
            Celular = registroBase.Celular;
            DtaNascimento = registroBase.DtaNascimento;
            NivelDecisao = registroBase.NivelDecisao;
            Ordem = registroBase.Ordem;
            Hobby = registroBase.Hobby;
            TimeContato = registroBase.TimeContato;
            Excluido = registroBase.Excluido;
            PaisCelular = registroBase.PaisCelular;
            Sexo = registroBase.Sexo;
            DtaInclusao = registroBase.DtaInclusao;
            DtaAlteracao = registroBase.DtaAlteracao;
            FormacaoAcademica = registroBase.FormacaoAcademica;
            ContatoOficina = registroBase.ContatoOficina;
            ContatoVeiculo = registroBase.ContatoVeiculo;
            Condutor = registroBase.Condutor;
        }
    }

    public class FatClienteContatoEstruturaUpdateModel
    {
        public FatClienteContatoModel NovosDadosRegistro { get; set; }
        public FatClienteContatoBaseModel IdentificadorRegistro { get; set; }
    }
}
