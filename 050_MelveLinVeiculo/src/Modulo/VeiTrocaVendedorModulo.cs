/*
 * Moves one seller's open work to another seller inside a single company and dealership, as one
 * database transaction. It first loads both sellers' records and stops if either is missing. It
 * then fills in the target department if none was given. Next it logs a follow-up entry on each
 * open contact and reassigns contacts, service attendances, proposals and vehicle reservations.
 * The changes are committed only if every step succeeds; any exception rolls all of them back and
 * is rethrown.
 */
using System;
using System.Data;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Modulos;

namespace MelveLin.Veiculo.Modulo;

public class VeiTrocaVendedorModulo : BaseModulo
{
  public void TrocaVendedor(VeiParametrosTrocaVendedorModel parametros)
  {
    FatVendedorModulo fatVendedorModulo = new FatVendedorModulo();

    // Both seller lookups use the same company and dealership from the parameters, so a seller who
    // belongs to another dealership is treated as not found.
    FatMntVendedorModel mntVendedor = fatVendedorModulo.GetFatMntVendedor(parametros.Empresa, parametros.Revenda, parametros.VendedorDe);
    FatMntVendedorModel mntVendedorPara = fatVendedorModulo.GetFatMntVendedor(parametros.Empresa, parametros.Revenda, parametros.VendedorPara);

    if (mntVendedor == null || mntVendedorPara == null)
    {
      throw new BeltaroParametrosRequestInvalidos("Vendedor não encontrado, revise as configurações de parâmetros especificados.");
    }

    // This writes the default back into the caller's parameters object, so the caller sees the
    // filled-in department after the call returns.
    if (parametros.DepartamentoPara == null)
    {
      parametros.DepartamentoPara = mntVendedorPara.Departamento;
    }

    // The same transaction is passed to every Execute below, so the inserts and updates commit or
    // roll back together.
    IDbTransaction conexao = DbContext.IniciaTransacao();

    try
    {
      #region Lançando providência para o Vendedor
      // This must run before the contact update at 100, because that update changes
      // USUARIO_ENCAMINHADO and this WHERE clause would then match no rows. One row is inserted
      // per contact not in situation F that is forwarded to the old seller's user. Each row's
      // number is that contact's highest existing number plus one: a contact with entries 1 to 3
      // gets 4, and a contact with none gets 1 through COALESCE.
      string sql = @"INSERT
								INTO
								CAC_PROVIDENCIA (
								EMPRESA,
								REVENDA,
								CONTATO,
								PROVIDENCIA,
								USUARIO,
								FORMA_CONTATO,
								TIPO_PROVIDENCIA,
								SUB_TIPO_PROVIDENCIA,
								DTA_PROVIDENCIA,
								DES_PROVIDENCIA,
								ATIVO_PASSIVO,
								USUARIO_ENCAMINHADO
								)
							SELECT
								EMPRESA,
								REVENDA,
								CONTATO,
								(
								SELECT
									COALESCE(MAX(PROVIDENCIA),
									0) + 1
								FROM
									CAC_PROVIDENCIA
								WHERE
									EMPRESA = CAC_CONTATO.EMPRESA
									AND REVENDA = CAC_CONTATO.REVENDA
									AND CONTATO = CAC_CONTATO.CONTATO
									),
								:Usuario,
								FORMA_CONTATO,
								:TipoProvidencia,
								:SubTipoProvidencia,
								:DtaProvidencia,
								:DesProvidencia,
								:AtivoPassivo,
								:UsuarioPara
							FROM
								CAC_CONTATO
							WHERE
								EMPRESA = :Empresa
								AND REVENDA = :Revenda
								AND SITUACAO <> :Situacao
								AND USUARIO_ENCAMINHADO = :UsuarioDe";

      // Usuario is the user running the transfer, while UsuarioDe and UsuarioPara are the user
      // logins taken from the two seller records, not the seller codes.
      DbContext.Execute(sql, new
      {
        parametros.Empresa,
        parametros.Revenda,
        Usuario = parametros.Usuario,
        UsuarioDe = mntVendedor.Usuario,
        UsuarioPara = mntVendedorPara.Usuario,
        TipoProvidencia = "C",
        SubTipoProvidencia = "N",
        DtaProvidencia = DateTime.Now,
        DesProvidencia = "TRANSFERÊNCIA PARA OUTRO VENDEDOR",
        AtivoPassivo = "P",
        Situacao = "F"
      }, conexao, true);
      #endregion

      #region [CAC Contato] Atualizando vendedor atual para o novo vendedor - (Veículo)
      sql = @"	UPDATE
										CAC_CONTATO
									SET
										USUARIO_ENCAMINHADO = :UsuarioPara,
										DEPARTAMENTO = :DepartamentoPara
									WHERE
										EMPRESA = :Empresa
										AND REVENDA = :Revenda
										AND SITUACAO <> :Situacao
										AND USUARIO_ENCAMINHADO = :UsuarioDe";

      DbContext.Execute(sql, new
      {
        parametros.Empresa,
        parametros.Revenda,
        UsuarioDe = mntVendedor.Usuario,
        UsuarioPara = mntVendedorPara.Usuario,
        DepartamentoPara = parametros.DepartamentoPara,
        Situacao = "F"
      }, conexao, true);
      #endregion

      #region [Ofi Atendimento] Atualizando vendedor do atendimento
      // The attendance tables are matched by seller code (VendedorDe/VendedorPara) rather than by
      // user login. Only attendances with situation below 8 are touched.
      sql = @"	UPDATE
										OFI_ATENDIMENTO
									SET
										VENDEDOR = :VendedorPara,
										DEPARTAMENTO = :DepartamentoPara
									WHERE
										EMPRESA = :Empresa
										AND REVENDA = :Revenda
										AND VENDEDOR = :VendedorDe
										AND SITUACAO < :Situacao";

      DbContext.Execute(sql, new
      {
        parametros.Empresa,
        parametros.Revenda,
        parametros.VendedorDe,
        parametros.VendedorPara,
        parametros.DepartamentoPara,
        Situacao = 8
      }, conexao, true);
      #endregion

      #region [Ofi Atendimento] Atualizando vendedor agendado
      // Unlike the update above, the scheduled seller change leaves DEPARTAMENTO as it is.
      sql = @"	UPDATE
										OFI_ATENDIMENTO
									SET
										VENDEDOR_AGENDADO = :VendedorPara
									WHERE
										EMPRESA = :Empresa
										AND REVENDA = :Revenda
										AND VENDEDOR_AGENDADO = :VendedorDe
										AND SITUACAO < :Situacao";

      DbContext.Execute(sql, new
      {
        parametros.Empresa,
        parametros.Revenda,
        parametros.VendedorDe,
        parametros.VendedorPara,
        Situacao = 8
      }, conexao, true);
      #endregion

      #region [Ofi] Atualizando usuário
      // Here the attendance's USUARIO column is matched against the old seller's user login, so
      // attendances opened by that user move to the new seller's user.
      sql = @"	UPDATE
										OFI_ATENDIMENTO
									SET
										USUARIO = :UsuarioPara
									WHERE
										EMPRESA = :Empresa
										AND REVENDA = :Revenda
										AND USUARIO = :UsuarioDe
										AND SITUACAO < :Situacao";

      DbContext.Execute(sql, new
      {
        parametros.Empresa,
        parametros.Revenda,
        UsuarioDe = mntVendedor.Usuario,
        UsuarioPara = mntVendedorPara.Usuario,
        Situacao = 8
      }, conexao, true);
      #endregion

      #region [Veículos] Atualizando vendedoria de propostas de veículos
      // Proposals use a different cut-off than attendances: only those with situation below 7 are
      // reassigned.
      sql = @"	UPDATE
										VEI_PROPOSTA
									SET
										VENDEDOR = :VendedorPara
									WHERE
										EMPRESA = :Empresa
										AND REVENDA = :Revenda
										AND VENDEDOR = :VendedorDe
										AND SITUACAO < :Situacao";

      DbContext.Execute(sql, new
      {
        parametros.Empresa,
        parametros.Revenda,
        parametros.VendedorDe,
        parametros.VendedorPara,
        Situacao = 7
      }, conexao, true);
      #endregion

      #region [Veículos] Atualizando vendedoria de veículos
      // Only reservations whose vehicle situation, looked up in VEI_SITUACAO for the vehicle's own
      // company, has a location other than V are moved to the new seller.
      sql = @"	UPDATE
										VEI_VEICULO
									SET
										EMPRESA_VENDEDOR_RESERVA = :Empresa,
										REVENDA_VENDEDOR_RESERVA = :Revenda,
										VENDEDOR_RESERVA = :VendedorPara
									WHERE
										EMPRESA_VENDEDOR_RESERVA = :Empresa
										AND REVENDA_VENDEDOR_RESERVA = :Revenda
										AND VENDEDOR_RESERVA = :VendedorDe
										AND SITUACAO IN (
										SELECT
											SITUACAO
										FROM
											VEI_SITUACAO
										WHERE
											EMPRESA = VEI_VEICULO.EMPRESA
											AND LOCALIZACAO <> :Localizacao)";

      DbContext.Execute(sql, new
      {
        parametros.Empresa,
        parametros.Revenda,
        parametros.VendedorDe,
        parametros.VendedorPara,
        Localizacao = "V"
      }, conexao, true);
      #endregion

      // Commit da transação
      DbContext.CommitTransaction(conexao);
    }
    catch (Exception)
    {
      // Rollback undoes every earlier insert and update. The bare throw then rethrows the original
      // exception with its stack trace.
      DbContext.RollbackTransaction(conexao);
      throw;
    }
  }
}
