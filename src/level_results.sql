-- One row for each level's end, written by DBController.startTransmition.
CREATE TABLE IF NOT EXISTS level_results (
    id INT AUTO_INCREMENT PRIMARY KEY,
    user_id CHAR(36) NOT NULL,
    level VARCHAR(64) NOT NULL,
    end_screen VARCHAR(64) NOT NULL,
    seconds_taken INT NOT NULL,
    units_left INT NOT NULL,
    score INT NOT NULL,
    sent_at TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP
);
