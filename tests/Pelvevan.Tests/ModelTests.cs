/*
 * Checks the edit models in memory, without an application folder. A solution model is serialized
 * to XML with the editor's serializer, queried with XPath and read back; a change tracker is
 * attached to a business entity; and a lookup lists its columns and is cloned.
 * CustomerBusinessEntity builds the business entity two tests start from, a Main base entity with
 * one Country property. Each test builds its own, so no state is shared.
 */
using System.Xml;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Services.EditorServices;
using Xunit;
using BE = Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Tests;

/// <summary>The edit models as the solution's XML configuration.</summary>
public class ModelTests
{
    private static BE.BusinessEntityEditModel CustomerBusinessEntity()
    {
        var main = new BE.BaseEntity { Name = "Customer", Behaviour = "Main" };
        main.Property.Add(new BE.Property { BaseEntityPropertyName = "Country", Label = new BE.Label { LabelText = "Land" }, Input = new BE.Input { ShowOnAddNew = true } });
        var businessEntity = new BE.BusinessEntityEditModel { Name = "Customer" };
        businessEntity.BaseEntity.Add(main);
        return businessEntity;
    }

    [Fact]
    public void Solution_round_trips_through_XmlSerializer_with_the_names_the_editor_queries()
    {
        var solution = new PelvevanSolutionEditModel { BaseEntities = new BaseEntitiesSection(), BusinessEntities = new BusinessEntitiesSection(), LookUps = new LookUpsSection() };
        solution.BaseEntities.BaseEntity.Add(TestApplication.Customer());
        solution.BusinessEntities.BusinessEntity.Add(CustomerBusinessEntity());
        solution.LookUps.LookUp.Add(new LookUpEditModel(true) { Name = "Countries" });

        // The XML comes from the editor's own serializer, so the queries check the names it
        // actually writes.
        var xml = EditorService.MySerializer<PelvevanSolutionEditModel>.Serialize(solution);

        var document = new XmlDocument();
        document.LoadXml(xml);
        // XPath of src/Services/CleanUpService.cs
        Assert.NotNull(document.SelectSingleNode("//BaseEntities/BaseEntity[@name='Customer']"));
        Assert.NotNull(document.SelectSingleNode("//BusinessEntities/BusinessEntity[@name='Customer']"));
        Assert.NotNull(document.SelectSingleNode("//LookUps/LookUp[@name='Countries']"));

        var back = EditorService.MySerializer<PelvevanSolutionEditModel>.Deserialize(xml);
        var properties = back.BaseEntities.BaseEntity.Single().Properties.Property;
        // TestApplication.Customer gives two properties in the order Id, Country: the key first,
        // then a string looked up in Countries.
        Assert.Equal(new[] { "Id", "Country" }, properties.Select(x => x.BaseEntityPropertyName));
        Assert.True(properties[0].PrimaryKey);
        Assert.Equal("string", properties[1].DataType);
        Assert.Equal("Countries", properties[1].Input.LookupName);
        // The business entity's Main base entity keeps its nested label and input settings through
        // the round trip.
        var businessProperty = back.BusinessEntities.BusinessEntity.Single().BaseEntity.Single(x => x.Behaviour == "Main").Property.Single();
        Assert.Equal("Land", businessProperty.Label.LabelText);
        Assert.True(businessProperty.Input.ShowOnAddNew);
    }

    [Fact]
    public void Attached_tracker_sees_nested_value_changes_and_added_items()
    {
        var valueChange = CustomerBusinessEntity();
        var tracker = new ChangeTracker();
        valueChange.AttachTracker(tracker, true);
        // Attaching reports no changes; changing a label three levels down does.
        Assert.False(tracker.HasChanges);
        valueChange.BaseEntity[0].Property[0].Label.LabelText = "Country";
        Assert.True(tracker.HasChanges);

        // A second entity with its own tracker shows that adding an item to a nested list, without
        // changing any value, also counts as a change.
        var added = CustomerBusinessEntity();
        var addTracker = new ChangeTracker();
        added.AttachTracker(addTracker, true);
        added.BaseEntity[0].Property.Add(new BE.Property { BaseEntityPropertyName = "Id" });
        Assert.True(addTracker.HasChanges);
    }

    [Fact]
    public void Lookup_columns_are_key_display_and_selected_fields_once_and_a_clone_is_independent()
    {
        var lookup = new LookUpEditModel(true) { Name = "Countries" };
        lookup.Domain.OleDB.DataKeyColumnName = "Code";
        lookup.Domain.OleDB.DisplayCodeColumnName = "Code";
        lookup.Domain.OleDB.DisplayDataColumnName = "Name";
        lookup.Domain.OleDB.QueryExtensions.Select.Append.Add(new LookupAppend { FieldName = "Region" });
        lookup.Domain.OleDB.QueryExtensions.Select.Append.Add(new LookupAppend { FieldName = "Name" });

        // The key Code, display code Code, display Name, then appended Region and Name: duplicates
        // are dropped and first order is kept, giving Code, Name, Region.
        Assert.Equal(new[] { "Code", "Name", "Region" }, lookup.GetColumns());

        // Changing the clone's key leaves the original's at Code. The clone now lists Iso first,
        // then Code from its display code column, then Name and Region.
        var clone = lookup.Clone();
        clone.Domain.OleDB.DataKeyColumnName = "Iso";
        Assert.Equal("Code", lookup.Domain.OleDB.DataKeyColumnName);
        Assert.Equal(new[] { "Iso", "Code", "Name", "Region" }, clone.GetColumns());
    }
}
