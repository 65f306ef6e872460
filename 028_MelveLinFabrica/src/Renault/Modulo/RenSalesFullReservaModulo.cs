/*
 * Records one sales reservation by inserting a row into REN_SALES_FULL_RESERVA, taking every
 * column value from the supplied model and writing it through the DbContext inherited from
 * BaseModulo.
 */
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Renault.Modulo
{
    public class RenSalesFullReservaModulo : BaseModulo
    {
        public void IncluirReserva(RenSalesFullReservaModel registro)
        {
            var sql = @"INSERT INTO REN_SALES_FULL_RESERVA (
					NUMERO_DN,
					NUMERO_ATENDIMENTO,
					DATA_INCLUSAO,
					STATUS_ENVIO,
					NOME_VENDEDOR,
					CPF_VENDEDOR,
					NOME_CLIENTE,
					SOBRENOME_CLIENTE,
					TELEFONE_RESIDENCIAL,
					EMAIL_CLIENTE,
					TELEFONE_CELULAR,
					CHASSI,
					STATUS_VEICULO,
					CPF_CLIENTE,
					STATUS_INTEGRACAO,
					COD_RETORNO,
					DES_RETORNO)
					VALUES (
					:NumeroDn,
					:NumeroAtendimento,
					:DataInclusao,
					:StatusEnvio,
					:NomeVendedor,
					:CpfVendedor,
					:NomeCliente,
					:SobrenomeCliente,
					:TelefoneResidencial,
					:EmailCliente,
					:TelefoneCelular,
					:Chassi,
					:StatusVeiculo,
					:CpfCliente,
					:StatusIntegracao,
					:CodRetorno,
					:DesRetorno)";

            // The model itself is passed as the parameter source, and each :Name placeholder
            // mirrors one of its properties, so adding or renaming a column means changing both
            // the SQL and the model.
            DbContext.Execute(sql, registro);
        }
    }
}
