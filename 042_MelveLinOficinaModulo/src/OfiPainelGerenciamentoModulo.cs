/*
 * Keeps one manual-status row per company, dealer and contact in OFI_PAINEL_GERENCIAMENTO and
 * writes it as an existence check followed by an insert or an update. Every statement accepts the
 * optional transaction, so the check and the write can run inside one.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Oficina.Modulo;

public class OfiPainelGerenciamentoModulo : BaseModulo
{
    public OfiPainelGerenciamentoModulo() : this(null)
    {

    }

    public OfiPainelGerenciamentoModulo(IMelveLinDbContext dbContext) : base(dbContext)
    {

    }

    /// <summary>
    /// Updates the row when its key already exists and inserts it otherwise. Passing the same
    /// transaction lets the check see rows written earlier in it.
    /// </summary>
    public void Atualiza(OfiPainelGerenciamentoModel registro, IDbTransaction transaction = null)
    {
        if (ExisteRegistro(registro, transaction: transaction))
        {
            Altera(registro, transaction);
        }
        else
        {
            Insere(registro, transaction);
        }
    }

    /// <summary>
    /// The key is EMPRESA, REVENDA and CONTATO, bound from the model's matching properties; the
    /// model's other fields play no part in the check.
    /// </summary>
    public bool ExisteRegistro(OfiPainelGerenciamentoBaseModel registro, IDbTransaction transaction = null)
    {
        return base.ExisteRegistro("OFI_PAINEL_GERENCIAMENTO", $"EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato",
                                   registro, transaction);
    }

    /// <summary>
    /// Writes the key together with the manual status, user and date taken from registro.
    /// </summary>
    private void Insere(OfiPainelGerenciamentoModel registro, IDbTransaction transaction = null)
    {
        string sql = @"Insert into OFI_PAINEL_GERENCIAMENTO
                                (EMPRESA,
                                REVENDA,
                                CONTATO,
                                STATUS_MANUAL,
                                USUARIO_MANUAL,
                                DATA_MANUAL)
                            Values
                                (:Empresa,
                                :Revenda,
                                :Contato,
                                :StatusManual,
                                :UsuarioManual,
                                :DataManual)";

        DbContext.Execute(sql, registro, transaction);
    }

    /// <summary>
    /// Overwrites only the three manual fields; the key columns appear only in the WHERE clause and
    /// are not changed.
    /// </summary>
    private void Altera(OfiPainelGerenciamentoModel registro, IDbTransaction transaction = null)
    {
        string sql = @"Update OFI_PAINEL_GERENCIAMENTO Set
                                STATUS_MANUAL = :StatusManual,
                                USUARIO_MANUAL = :UsuarioManual,
                                DATA_MANUAL = :DataManual
                            Where EMPRESA = :Empresa 
                                and REVENDA = :Revenda 
                                and CONTATO = :Contato";

        DbContext.Execute(sql, registro, transaction);
    }
}
