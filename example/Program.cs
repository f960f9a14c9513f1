/*
 * Builds the ship, lists the scrap, shop items and enemies the plug-in registered, then submits
 * each input line to the terminal and prints its reply, credits and quota until input ends.
 */
using System;
using LethalLib.Modules;

Ship.Start();
foreach (var scrap in Items.scrapItems) Console.WriteLine($"Scrap: {scrap.item.name}, rarity {scrap.rarity}, levels {scrap.spawnLevels}");
foreach (var shopItem in Items.shopItems) Console.WriteLine($"Shop item: {shopItem.item.itemName}, {shopItem.price} credits");
foreach (var enemy in Enemies.spawnableEnemies) Console.WriteLine($"Enemy: {enemy.enemy.name}, rarity {enemy.rarity}");
for (string line; (line = Console.ReadLine()) != null;)
{
    Ship.terminal.inputFieldText.text = line;
    Ship.terminal.OnSubmit();
    Console.WriteLine($"> {line}\n{Ship.terminal.inputFieldText.text}\nCredits: {Ship.terminal.groupCredits}, quota: {TimeOfDay.Instance.profitQuota}");
}
