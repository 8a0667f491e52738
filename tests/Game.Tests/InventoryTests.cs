// J27: NGUI's inventory example scripts: items equip into their slot, the replaced item comes back, and the
// item's model is attached at the InvAttachmentPoint of that slot. No test leaves an item carried.
using UnityEngine;
using Xunit;

public class InventoryTests
{
    /// <summary>
    /// Set by Items; each call creates a new database object and overwrites this field.
    /// </summary>
    static InvDatabase db;

    // Database 1 with a sword (id16 1) and an axe (id16 2), both weapons with their own model prefab.
    static InvBaseItem[] Items()
    {
        // A new InvDatabase with databaseID 1 is built on each call, so the full IDs the tests use
        // are (1 << 16) | id16: for example, 65537 for the sword and 65538 for the axe.
        db = new GameObject("Database").AddComponent<InvDatabase>();
        db.databaseID = 1;
        foreach (string name in new[] { "Sword", "Axe" })
        {
            // id16 is taken from the list count before the add, so the first name gets 1 and the
            // second gets 2. The level range 3 to 5 is what the worn item's level is checked
            // against.
            db.items.Add(new InvBaseItem { id16 = db.items.Count + 1, name = name, slot = InvBaseItem.Slot.Weapon,
                minItemLevel = 3, maxItemLevel = 5, attachment = EngineHost.CreatePrefab(name + "Model") });
        }
        // The array keeps database order, so index 0 is the sword and index 1 is the axe.
        return db.items.ToArray();
    }

    // A character with a weapon attachment point under it.
    static InvAttachmentPoint Character()
    {
        // Only the hand carries the attachment point. Its parent, the character root, is where the
        // tests put EquipItems or InvEquipment, so the equipment and the point live on different
        // objects.
        GameObject hand = new GameObject("Hand");
        hand.transform.parent = new GameObject("Character").transform;
        InvAttachmentPoint point = hand.AddComponent<InvAttachmentPoint>();
        point.slot = InvBaseItem.Slot.Weapon;
        return point;
    }

    // The names of the models under the point after the frame's destroys.
    static string Model(InvAttachmentPoint point)
    {
        // Stepping a frame first lets destroyed models leave the hierarchy, so only the current
        // model's name is returned. An empty string means nothing is attached.
        EngineHost.Step();
        string names = "";
        foreach (Transform t in point.transform)
        {
            names += t.name;
        }
        return names;
    }

    [Fact]
    public void EquipItemsEquipsListedIdsAtStartAndRemovesItself()
    {
        TestSetup.Fresh();
        InvBaseItem[] items = Items();
        InvAttachmentPoint point = Character();
        EquipItems equip = point.transform.parent.gameObject.AddComponent<EquipItems>();
        // The three IDs are database 1 with id16 1, 2 and 9. The sword is equipped and then
        // replaced by the axe in the same weapon slot. Id 9 matches no item, so one model remains
        // and a log line names 65545.
        equip.itemIDs = new[] { (1 << 16) | 1, (1 << 16) | 2, (1 << 16) | 9 };
        Assert.Equal("AxeModel(Clone)", Model(point));
        // The test expects an InvEquipment on the character root after EquipItems has run,
        // although only EquipItems was added.
        InvGameItem worn = point.transform.parent.GetComponent<InvEquipment>().GetItem(InvBaseItem.Slot.Weapon);
        Assert.Same(items[1], worn.baseItem);
        Assert.InRange(worn.itemLevel, 3, 5);
        // Unity's overloaded equality reports a destroyed component as null, which is how the
        // removal of EquipItems is seen.
        Assert.True(equip == null);
        Assert.Contains(EngineHost.Log, l => l.Contains("Can't resolve the item ID of " + ((1 << 16) | 9)));
    }

    [Fact]
    public void EquipRandomItemEquipsAnItemOfTheFirstDatabaseOnClick()
    {
        TestSetup.Fresh();
        InvBaseItem[] items = Items();
        InvAttachmentPoint point = Character();
        InvEquipment equipment = point.transform.parent.gameObject.AddComponent<InvEquipment>();
        GameObject button = new GameObject("Button");
        button.AddComponent<EquipRandomItem>().equipment = equipment;
        // SendMessage calls OnClick on the button's components at once, so the item is already
        // worn on the next line.
        button.SendMessage("OnClick");
        InvGameItem worn = equipment.GetItem(InvBaseItem.Slot.Weapon);
        // The pick is random, so the test checks consistency: baseItemID is expected to index the
        // database's item array (0 or 1), not to equal id16.
        Assert.Same(items[worn.baseItemID], worn.baseItem);
        Assert.Equal(worn.baseItem.name + "Model(Clone)", Model(point));
    }

    [Fact]
    public void AttachmentPointKeepsOneModelAlignedToIt()
    {
        TestSetup.Fresh();
        InvAttachmentPoint point = Character();
        point.transform.position = new Vector3(1, 2, 3);
        GameObject sword = EngineHost.CreatePrefab("Sword");
        sword.transform.position = new Vector3(9, 9, 9);
        sword.transform.localScale = new Vector3(2, 2, 2);
        GameObject model = point.Attach(sword);
        // Attaching the same prefab again is expected to return the existing instance instead of
        // making a second one.
        Assert.Same(model, point.Attach(sword));
        // The prefab's own position (9, 9, 9) and scale 2 are not kept: the copy sits at the
        // point's position (1, 2, 3) with unit scale.
        Assert.Equal(new Vector3(1, 2, 3), model.transform.position);
        Assert.Equal(Vector3.one, model.transform.localScale);
        // A different prefab replaces the sword, which Model confirms after the frame's destroys.
        point.Attach(EngineHost.CreatePrefab("Axe"));
        Assert.Equal("Axe(Clone)", Model(point));
        point.Attach(null);
        Assert.Equal("", Model(point));
    }

    [Fact]
    public void EquipmentSlotSwapsCarriedItemWithTheWornOne()
    {
        TestSetup.Fresh();
        InvBaseItem[] items = Items();
        InvAttachmentPoint point = Character();
        InvEquipment equipment = point.transform.parent.gameObject.AddComponent<InvEquipment>();
        // The sword is worn before the UI slot exists.
        equipment.Equip(new InvGameItem(1, items[0]));
        GameObject ui = new GameObject("WeaponSlot");
        UIEquipmentSlot slot = ui.AddComponent<UIEquipmentSlot>();
        (slot.equipment, slot.slot, slot.label) = (equipment, InvBaseItem.Slot.Weapon, ui.AddComponent<UILabel>());
        // One frame lets the slot show the worn item's name in its label.
        EngineHost.Step();
        Assert.Equal("Sturdy Sword", slot.label.text);
        ui.SendMessage("OnClick");      // the sword is picked up
        // Picking up removes the sword from the equipment, so the model and the label both become
        // empty.
        Assert.Equal("", Model(point));
        Assert.Equal("", slot.label.text);
        // Equipping the axe directly, outside the UI slot, sets up the swap: the carried sword and
        // the worn axe trade places on the next click.
        equipment.Equip(new InvGameItem(2, items[1]));
        ui.SendMessage("OnClick");      // the sword goes back in, the replaced axe is carried
        Assert.Equal("SwordModel(Clone)", Model(point));
        Assert.Same(items[0], equipment.GetItem(InvBaseItem.Slot.Weapon).baseItem);
        // With the slot emptied, the next click only puts the carried axe down, leaving nothing
        // carried at the end.
        equipment.Unequip(InvBaseItem.Slot.Weapon);
        ui.SendMessage("OnClick");      // the axe is put down
        Assert.Same(items[1], equipment.GetItem(InvBaseItem.Slot.Weapon).baseItem);
    }

    [Fact]
    public void StorageSlotsLaidOutByStorageMoveAnItemBetweenPlaces()
    {
        TestSetup.Fresh();
        InvBaseItem[] items = Items();
        // The template holds both a UIStorageSlot and a UILabel, and the storage copies it once
        // per place.
        GameObject template = EngineHost.CreatePrefab("Slot");
        template.AddComponent<UIStorageSlot>().label = template.AddComponent<UILabel>();
        UIItemStorage storage = new GameObject("Bag").AddComponent<UIItemStorage>();
        (storage.template, storage.maxItemCount) = (template, 2);
        // The sword goes into place 0 before any slot objects exist.
        storage.Replace(0, new InvGameItem(1, items[0]));
        // Two frames are given for the storage to create its slots from the template. The test
        // then expects exactly maxItemCount slots, numbered 0 and 1.
        EngineHost.Step(2);
        UIStorageSlot[] slots = storage.GetComponentsInChildren<UIStorageSlot>();
        Assert.Equal(new[] { 0, 1 }, System.Array.ConvertAll(slots, s => s.slot));
        Assert.Equal("Sturdy Sword", slots[0].label.text);
        // The first click picks the sword up from place 0, and the second puts it into the empty
        // place 1.
        slots[0].gameObject.SendMessage("OnClick");
        slots[1].gameObject.SendMessage("OnClick");
        Assert.Null(storage.GetItem(0));
        Assert.Same(items[0], storage.GetItem(1).baseItem);
    }
}
