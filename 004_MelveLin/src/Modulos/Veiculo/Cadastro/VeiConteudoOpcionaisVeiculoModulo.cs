/*
 * Maintains the VEI_CONTEUDO table of codes and descriptions by reading all rows, inserting,
 * updating and deleting. Each write is followed by a GravaLogAlteracao call tagged "I", "A" or
 * "E". Update and delete read the current row first, so the log receives the values that existed
 * before the change. Every key passes through ToSqlInteiro, so a value that is not an integer
 * throws before any SQL runs.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral;
using MelveLin.Utils;

namespace MelveLin.Modulos.Veiculo.Cadastro;

public class VeiConteudoOpcionaisVeiculoModulo
{
    private readonly FuncoesGerais _funcoesGerais = new();

    public DataSet GetConteudoOpcionais()
    {
        var funcoesGerais = new FuncoesGerais();
        var selectQuery = "select CONTEUDO, DES_CONTEUDO from VEI_CONTEUDO order by CONTEUDO";
        
        return Conexao.GetInstance().GetData(selectQuery);
    }

    public void PostConteudoOpcionais(object conteudo, object desConteudo)
    {
        // A null description becomes '' because string concatenation treats null as empty.
        var insertQuery = "insert into VEI_CONTEUDO (CONTEUDO, DES_CONTEUDO) values (" +
                          ToSqlInteiro(conteudo) + ",'" + desConteudo?.ToString().Replace("'", "''") + "')";

        Conexao.GetInstance().ManipulasiData(insertQuery);
        
        // A null description is written as '' by the insert, and it is logged the same way.
        var veiConteudoModel = new VeiConteudoModel()
        {
            Conteudo = Convert.ToInt32(conteudo),
            DesConteudo = desConteudo?.ToString() ?? string.Empty
        };
        
        // An insert has no previous state, so the new model is passed as both the before and after
        // values. The logged key is conteudo as given.
        _funcoesGerais.GravaLogAlteracao(1, 1, "I", "VEI_CONTEUDO", $"{conteudo}", veiConteudoModel,
            veiConteudoModel);
    }

    public void PutConteudoOpcionais(object conteudoOriginal, object conteudo, object desConteudo)
    {
        // The row is found by the original code because the update below may change CONTEUDO
        // itself.
        var selectQuery = GetSelectString() + $" WHERE CONTEUDO = {ToSqlInteiro(conteudoOriginal)}";
        
        // The row is read before the update runs, so it holds the old values for the log.
        var veiConteudoModelOriginal = Conexao.GetInstance().Obter<VeiConteudoModel>(selectQuery);

        var updateQuery = "update VEI_CONTEUDO set CONTEUDO =" + ToSqlInteiro(conteudo) +
            ", DES_CONTEUDO ='" + desConteudo?.ToString().Replace("'", "''") + "'" +
            " where CONTEUDO =" + ToSqlInteiro(conteudoOriginal);

        // The where clause uses the original code, which lets one call rename a code and change
        // its description. For example, original 3 with new 8 writes CONTEUDO =8 where CONTEUDO
        // =3.
        Conexao.GetInstance().ManipulasiData(updateQuery);
        
        var veiConteudoModelAlteracao = new VeiConteudoModel()
        {
            Conteudo = Convert.ToInt32(conteudo),
            DesConteudo = desConteudo?.ToString() ?? string.Empty
        };
        
        // The logged key is the new code, while the before model still carries the old one.
        _funcoesGerais.GravaLogAlteracao(1, 1, "A", "VEI_CONTEUDO", $"{conteudo}", veiConteudoModelOriginal, veiConteudoModelAlteracao);
    }

    public void DeleteConteudoOpcionais(object Conteudo)
    {
        var selectQuery = GetSelectString() + $" WHERE CONTEUDO = {ToSqlInteiro(Conteudo)}";
        
        // The row must be read before the delete, because afterwards nothing is left to log.
        var veiConteudoModelOriginal = Conexao.GetInstance().Obter<VeiConteudoModel>(selectQuery);
        
        var deleteQuery = "delete from VEI_CONTEUDO where CONTEUDO =" + ToSqlInteiro(Conteudo);
        
        Conexao.GetInstance().ManipulasiData(deleteQuery);

        // The deleted row is logged as both states, and its key is the raw argument text rather
        // than the converted integer.
        _funcoesGerais.GravaLogAlteracao(1, 1, "E", "VEI_CONTEUDO", Conteudo.ToString(),
            veiConteudoModelOriginal,
            veiConteudoModelOriginal);
    }

    /// <summary>
    /// Convert.ToInt32 accepts an int or numeric text such as "12" and throws on text that is not
    /// numeric or out of range. Formatting with the invariant culture keeps the SQL literal
    /// independent of the current culture.
    /// </summary>
    private static string ToSqlInteiro(object valor)
    {
        return Convert.ToInt32(valor).ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The column aliases equal the VeiConteudoModel property names Conteudo and DesConteudo, and
    /// callers append their own WHERE clause.
    /// </summary>
    private static string GetSelectString()
    {
        return
            @"select CONTEUDO as Conteudo,
                            DES_CONTEUDO as DesConteudo
                     from VEI_CONTEUDO";
    }
}
