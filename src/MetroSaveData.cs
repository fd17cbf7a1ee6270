global using MetroSaveData = MetroSaveDataItem;
