/*
 * Mutable identity of a record: its id, display name and Entity, copied field by field by the copy
 * constructor.
 */
namespace PruebaConcepto.Models;

public class EntityInfo
{
    public EntityInfo(EntityInfo entityInfo) : this(entityInfo.RecordId, entityInfo.Nombre, entityInfo.Entity) { }

    public EntityInfo(int recordId, string nombre, Entity entity)
    {
        RecordId = recordId;
        Nombre = nombre;
        Entity = entity;
    }

    public int RecordId { get; set; }
    public string Nombre { get; set; }
    public Entity Entity { get; set; }

    /// <summary>
    /// For Nombre "A" and RecordId 5 this gives "A (&lt;Entity&gt;:5)".
    /// </summary>
    public override string ToString() => $"{Nombre} ({Entity}:{RecordId})";
}
